using System.Collections.Generic;
using System.Linq;
using System.Text;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation
{
    /// <summary>
    /// This represents a cell that participates in the calculation. It may be a cell with a constant
    /// but since it is being used in the calc engine that cell will have a calculation node.
    /// </summary>
    public class CalculationNode
    {
        /// <summary>
        /// Views are nodes that read part of another node's array. ViewOn and ViewedBy are kept in
        /// step by the Clear methods below.
        /// </summary>
        public bool IsView => this.ViewOn != null;
        public bool HasViews => this.ViewedBy != null;

        /// <summary>
        /// This is not the star of the show. This is really used to index into a sorting array.
        /// It could become invalid
        /// </summary>
        public readonly int Id;

        public readonly ICalculationElement CalcElement;

        private readonly CalculationNodeList _nodeList;

        public bool IsAlwaysCalculated;

        /// <summary>
        /// Visited, changed, dirtied-by-reference and ignore-array-comparison state live in the
        /// node list, not on the node, so the list can reset them.
        /// </summary>
        public bool IsCircularFeedbackPoint => _nodeList.IsCircularFeedbackPoint(this);
        public bool IsDirty;
        public bool IsVisited => _nodeList.IsVisited(this);
        public void SetVisited()
        {
            _nodeList.SetVisited(this);
        }

        public ushort VisitId;

        public bool IsActiveParticipant
        {
            get => _isActiveParticipant;
            set => _isActiveParticipant = value;
        }

        public bool IsChanged => _nodeList.IsChanged(this);
        public void SetChanged()
        {
            _nodeList.SetChanged(this);
        }
        public ulong ChangeId;

        public void SetIgnoreArrayComparison()
        {
            _nodeList.SetIgnoreArrayComparison(this);
        }

        public bool IgnoreArrayComparison => _nodeList.IgnoreArrayComparison(this);


        /// <summary>
        /// Removes this view from every column list of the viewed node. ViewedBy is dropped only
        /// when all of those lists end up empty.
        /// </summary>
        public void ClearViewOn()
        {
            if (!IsView) return;
            if (ViewOn.HasViews)
            {
                int total = 0;
                foreach (var views in ViewOn.ViewedBy.Values)
                {
                    views.Remove(this);
                    total += views.Count;
                }
                if (total == 0) ViewOn.ViewedBy = null;
            }
            ViewOn = null;
        }

        /// <summary>
        /// Only the back-pointers are cleared here. The views stay in their own dependency links.
        /// </summary>
        public void ClearViewedBy()
        {
            if (!HasViews) return;
            foreach (var list in ViewedBy.Values)
            {
                foreach (var view in list)
                {
                    view.ViewOn = null;
                }
            }
            ViewedBy = null;
        }

        public void ClearAllViewRelationships()
        {
            ClearViewOn();
            ClearViewedBy();
        }

        public bool IsWatched;
        public bool NeedToRebuildPrecedents;

        /// <summary>
        /// This is used for maintaining an intrusive linked list. It is set by the owning node list.
        /// Owned by the node list. Not for use by anyone else.
        /// </summary>
        public CalculationNode NextNode;
        public CalculationNode PrevNode;

        private INodeLinks _nodes = NodeLinks.Empty;

        /// <summary>
        /// This is not for direct use by the node. It is small and simple enough that it could be used as an
        /// index value if needed. However, no one else currently needs that feature.
        /// </summary>
        internal ICalculationNodeIntrusiveList Owner;

        /// <summary>
        /// Dependents are lazily discovered by views. As a result, a view may get modified and fail to
        /// cause this view to recalculate because it is unaware of the viewed by dependency. To
        /// address this, it is necessary to new up the dependency to allow changes to the view to
        /// dirty this node.
        /// </summary>
        public Dictionary<int, List<CalculationNode>> ViewedBy;

        /// <summary>
        /// This determines the _view node_ referenced by a node. It also
        /// identifies which column the referencing node came through.
        /// </summary>
        public CalculationNode ViewOn;

        private bool _isActiveParticipant = true;
        private bool _hasStaticData;

        /// <summary>
        /// A new node starts dirty and needing its precedents rebuilt, so its first update does
        /// both.
        /// </summary>
        internal CalculationNode(CalculationNodeList nodeList, ICalculationElement element)
        {
            _nodeList = nodeList;
            this.IsDirty = true;
            this.NeedToRebuildPrecedents = true;
            CalcElement = element;
            Id = _nodeList.GetId();
        }

        /// <summary>
        /// Static-data nodes are sidelined from calculation. Clearing the flag makes the node
        /// participate again. Setting the same value twice does nothing.
        /// </summary>
        public bool HasStaticData
        {
            get { return _hasStaticData; }
            set
            {
                if (_hasStaticData == value) return;
                _hasStaticData = value;
                if (_hasStaticData)
                {
                    _nodeList.Sideline(this);
                }
                else
                {
                    _nodeList.Participate(this);
                }
            }
        }

        public void SetDormantCalc(DormantType type, bool makeActive = false)
        {
            _nodeList.SidelineDormantCalc(this, type, makeActive);
            // With makeActive true, the active flag is left as it was, and the list receives the
            // request.
            if (!makeActive) _isActiveParticipant = false;
        }

        public bool HasPrecedents
        {
            get
            {
                return _nodes.HasPrecedents();
            }
        }

        public bool HasDependents
        {
            get
            {
                return _nodes.HasDependents();
            }
        }

        public IEnumerable<CalculationNode> Precedents
        {
            get
            {
                return _nodes.Precedents;
            }
        }

        public IEnumerable<CalculationNode> Dependents
        {
            get
            {
                return _nodes.Dependents;
            }
        }

        public void AddIndirectPrecedent(CalculationNode prec)
        {
            // The node links value is replaced by whatever the call returns, so the link
            // representation can change as links are added. The same holds for every _nodes update
            // below.
            _nodes = _nodes.AddIndirectPrecedent(prec);

            // Node isn't participating if it has no dependecies.   Ref/Links can change to indirect
            // dependent without setting the formula to dirty (even though a link has changed).  
            // As a result of adding an indirect predecessor (which does not cause the node to recalc though) we must
            // make this node be an active participated to ensure it is correctly updated if ever later recalced.
            _nodeList.Participate(this);
        }

        public void AddPrecedent(CalculationNode prec)
        {
            _nodes = _nodes.AddPrecedent(prec);
            // Node isn't participating if it has no dependecies.   In Update when a node is dirtied, it sees that
            // node is not participating and so the entire path doesn't recalc.   Eventually crawling to the point where
            // they now have an active reference.  Its dependents will then be marked dirty as expected.
            _nodeList.Participate(this);

            // An indirect precedent does not trigger a re-sort. Direct links do, because they
            // change the evaluation order.
            _nodeList.NeedToSort = true;
        }

        public void AddDependent(CalculationNode dep)
        {
            _nodes = _nodes.AddDependent(dep);
            _nodeList.Participate(this);
            _nodeList.NeedToSort = true;
        }

        public void RemovePrecedent(CalculationNode prec)
        {
            // The node and its dependents are dirtied before the link is dropped, while the old
            // dependents are still reachable.
            SetDirty(false);
            MarkDependentsDirty();
            _nodes = _nodes.RemovePrecedent(prec);
        }

        public void RemoveDependent(CalculationNode dep)
        {
            _nodes = _nodes.RemoveDependent(dep);
        }

        public bool HasPrecedent(CalculationNode prec)
        {
            return _nodes.HasPrecedent(prec);
        }

        public bool HasDependent(CalculationNode dep)
        {
            return _nodes.HasDependent(dep);
        }

        public void SetChanged(bool valueChanged, MatrixPos pos)
        {
            SetChanged();
            // Views are dirtied by column. AnyCell dirties every view, and InvalidCell dirties
            // none.
            MakeViewsDirty(pos);
            _nodeList.NeedsRecalc = true;
            // Change notification only goes out for watched nodes whose value changed.
            if (valueChanged && IsWatched)
            {
                this.CalcElement.OnValueChanged();
            }
        }

        private void MakeViewsDirty(MatrixPos pos)
        {
            if (pos == MatrixPos.AnyCell)
            {
                MakeAllViewsDirty();
                return;
            }
            int c = pos.Column;
            // Views are keyed by column only, so a change in any row of that column dirties them
            // all.
            if (pos != MatrixPos.InvalidCell && ViewedBy != null && ViewedBy.TryGetValue(c, out var rows))
            {
                foreach (var cn in rows)
                {
                    cn.SetDirty(false);
                }
            }
        }

        private void MakeAllViewsDirty()
        {
            // Any cell has changed inside this array
            if (ViewedBy == null) return;
            foreach (var kvp in ViewedBy)
            {
                foreach (var view in kvp.Value)
                {
                    view.SetDirty(false);
                }
            }
        }

        public void SetDirty(bool formulaChanged)
        {
            this.IsDirty = true;
            _nodeList.NeedsRecalc = true;
            if (formulaChanged)
            {
                this.CalcElement.OnFormulaChanged();
            }
        }

        /// <summary>
        /// True when this node was dirtied through a reference node.
        /// </summary>
        public bool WasDirtiedByReference => _nodeList.WasDirtiedByReference(this);


        public void SetDirtiedByReference()
        {
            _nodeList.SetDirtiedByReference(this);
        }

        public void PreUpdate()
        {
            this.IsDirty = false;
            _nodes.PreUpdate();
        }

        public bool PostUpdate()
        {
            return _nodes.PostUpdate(this);
        }

        /// <summary>
        /// Depth-first walk that dirties the first dependent whose formula aggregates array values,
        /// then stops. visitedDependents holds node Ids, which guards against cycles. Views and
        /// self-links are skipped. A node that was dirtied is not walked further.
        /// </summary>
        public bool MarkDependentsThatAgregatesArray(Dictionary<int, bool> visitedDependents)
        {
            visitedDependents[Id] = true;
            foreach (var d in this.Dependents)
            {
                if (d != this && !d.IsView)
                {
                    var ce = d.CalcElement;
                    if (ce.IsUpdatable
                        && ce.UpdatableElement is CalculatedValue)
                    {
                        var cv = ce.UpdatableElement as CalculatedValue;
                        // A dependent that is a CalculatedValue but does not aggregate still has
                        // its own dependents walked, through the check below.
                        if (cv != null && cv.Formula.AggregatesArrayValues)
                        {
                            d.SetDirty(false);
                            return true;
                        }
                    }

                    if (!visitedDependents.ContainsKey(d.Id) && d.MarkDependentsThatAgregatesArray(visitedDependents))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only direct dependents are dirtied, not the whole chain. The dirtied-by-reference and
        /// ignore-array-comparison states pass one level down, so the dependent skips its array
        /// comparison.
        /// </summary>
        public void MarkDependentsDirty()
        {
            bool isReferenceNode = CalcElement is IReference;
            bool ignoreArrayComparison = IgnoreArrayComparison;

            foreach (var d in this.Dependents)
            {
                if (d != this && !d.IsView)
                {
                    d.SetDirty(false);
                    if (isReferenceNode)
                    {
                        d.SetDirtiedByReference();
                    }
                    if (ignoreArrayComparison)
                    {
                        d.SetIgnoreArrayComparison();
                    }
                }

            }
        }

        public void ClearPrecedents(CalculationNodeList nodeList)
        {
            _nodes = _nodes.ClearPrecedents(this, nodeList);
        }

        public void ClearDependents(CalculationNodeList nodeList)
        {
            _nodes = _nodes.ClearDependents(this, nodeList);
        }

        /// <summary>
        /// The node list flag tells the list to rebuild precedents on the next pass, and this
        /// node's flag tells it that this node is one of them.
        /// </summary>
        public void SetNeedToRebuildPrecedents(CalculationNodeList nodeList, bool formulaChanged)
        {
            var node = this;

            _nodeList.NeedsRecalc = true;

            node.NeedToRebuildPrecedents = true;
            nodeList.NeedToRebuildPrecedents = true;

            if (formulaChanged)
            {
                node.CalcElement.OnFormulaChanged();
            }
        }

        /// <summary>
        /// Unlike SetNeedToRebuildPrecedents, this always raises OnFormulaChanged. Precedents are
        /// only flagged for a rebuild when they changed.
        /// </summary>
        public void FormulaChanged(CalculationNodeList nodeList, bool precedentsChanged)
        {
            var node = this;
            _nodeList.NeedsRecalc = true;

            if (precedentsChanged)
            {
                node.NeedToRebuildPrecedents = true;
                nodeList.NeedToRebuildPrecedents = true;
            }

            node.CalcElement.OnFormulaChanged();
        }

        public void ClearNeedToRebuildPrecendents()
        {
            NeedToRebuildPrecedents = false;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("CalculationNode: ");
            if (HasDependents)
            {
                sb.Append("Deps(");
                // Counting enumerates the links. This is only for display.
                sb.Append(Dependents.Count());
                sb.Append(") ");
            }
            if (HasPrecedents)
            {
                sb.Append("Precs(");
                sb.Append(Precedents.Count());
                sb.Append(") ");
            }
            if (IsChanged)
            {
                sb.Append("Changed ");
            }
            if (IsDirty)
            {
                sb.Append("Dirty ");
            }
            if (IsCircularFeedbackPoint)
            {
                sb.Append("CircularFeedbackPoint ");
            }
            if (IsVisited)
            {
                sb.Append("Visited ");
            }
            if (IsWatched)
            {
                sb.Append("Watched ");
            }
            if (NeedToRebuildPrecedents)
            {
                sb.Append("NeedRebldPrec ");
            }

            return sb.ToString();
        }

        internal void ClearCache()
        {
            if (CalcElement.IsUpdatable)
            {
                CalcElement.UpdatableElement.ClearCache();
            }
        }

        /// <summary>
        /// Removes this node from the owning node list.
        /// </summary>
        public void RemoveFromCalcList()
        {
            _nodeList.RemoveNode(this);
        }
    }
}
