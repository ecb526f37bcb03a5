/*
 * Wraps another INodeLinks and adds indirect precedents, which are staged during an update and
 * committed afterwards. Direct precedents and all dependents go to the inner links. The instance
 * the inner links return replaces _inner each time. AddIndirectPrecedent fills the new list and id
 * set. PostUpdate compares them with the current ones, adds or removes this node as a dependent on
 * the precedents that changed, then swaps the collections. Queries combine the inner links with
 * the current indirect set only, so staged precedents count only after PostUpdate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Calculation.Reference;

namespace Sollavo.Runtime.Calculation
{
    // this implementation is used for nodes with indirect links
    internal class NodeLinksWithIndirect : INodeLinks
    {
        /// <summary>
        /// Committed indirect precedents, kept in step with _currentIndirectIds, which gives id
        /// lookups without scanning the list.
        /// </summary>
        private IList<CalculationNode> _currentIndirectPrecedents;
        private IList<CalculationNode> _newIndirectPrecedents;
        private HashSet<int> _newIndirectIds;
        private HashSet<int> _currentIndirectIds;
        private INodeLinks _inner;

        public NodeLinksWithIndirect(INodeLinks inner)
        {
            _inner = inner;
            _currentIndirectPrecedents = new List<CalculationNode>();
            _newIndirectPrecedents = new List<CalculationNode>();
            _newIndirectIds = new HashSet<int>();
            _currentIndirectIds = new HashSet<int>();
        }

        /// <summary>
        /// Only stages the precedent: a repeated node adds a second list entry but only one id, and
        /// the precedent gets no dependent link until PostUpdate.
        /// </summary>
        public INodeLinks AddIndirectPrecedent(CalculationNode prec)
        {
            _newIndirectPrecedents.Add(prec);
            _newIndirectIds.Add(prec.Id);
            return this;
        }
        
        public bool HasPrecedent(CalculationNode prec)
        {
            return _inner.HasPrecedent(prec) || _currentIndirectIds.Contains(prec.Id);
        }

        public bool HasPrecedents()
        {
            return _inner.HasPrecedents() || _currentIndirectIds.Any();
        }

        public INodeLinks ClearPrecedents(CalculationNode node, CalculationNodeList nodeList)
        {
            // The inner links may hand back a different instance, so the result replaces _inner;
            // every delegating mutator below does the same.
            _inner = _inner.ClearPrecedents(node, nodeList);

            // Obs: we don't clear the new ones; They might be needed later

            if (_currentIndirectPrecedents.Count > 0)
            {
                // we have to resort the evaluation queue later,
                // the topological order will have changed
                nodeList.NeedToSort = true;
                
                // Each precedent drops its reverse link, so it no longer lists this node as a
                // dependent.
                foreach (var prec in _currentIndirectPrecedents)
                {
                    prec.RemoveDependent(node);
                }
                _currentIndirectPrecedents.Clear();
                _currentIndirectIds.Clear();
            }

            return this;
        }

        public IEnumerable<CalculationNode> Precedents => _inner.Precedents.Concat(_currentIndirectPrecedents);

        /// <summary>
        /// Commits the staged set. Example: current ids {1,2} and new ids {2,3} give addIds {3} and
        /// removeIds {1}. Node 3 gets this node as a dependent, node 1 loses it, and current
        /// becomes {2,3}. Returns true only when something changed.
        /// </summary>
        public bool PostUpdate(CalculationNode node)
        {
            // Nothing is staged, so the current indirect precedents stay as they are.
            if (_newIndirectIds.IsEmpty())
                return false;

            var addIds = new HashSet<int>(_newIndirectIds.Where(x => !_currentIndirectIds.Contains(x)));
            var removeIds = new HashSet<int>(_currentIndirectIds.Where(x => !_newIndirectIds.Contains(x)));

            var addEnabled = addIds.Any();
            var removeEnabled = removeIds.Any();
            // The ids are the same as before, e.g. {1,2} again: the staged copy is discarded and
            // no change is reported.
            if (!addEnabled && !removeEnabled)
            {
                _newIndirectIds.Clear();
                _newIndirectPrecedents.Clear();
                return false;
            }

            if (addEnabled)
            {
                foreach (var prec in _newIndirectPrecedents.Where(x => addIds.Contains(x.Id)))
                {
                    prec.AddDependent(node);
                }
            }

            if (removeEnabled)
            {
                foreach (var prec in _currentIndirectPrecedents.Where(x => removeIds.Contains(x.Id)))
                {
                    prec.RemoveDependent(node);
                }
            }

            // Swap instead of reallocating: the staged collections become current, and the old
            // ones, emptied, become the staging area.
            var tmp = _currentIndirectPrecedents;
            _currentIndirectPrecedents = _newIndirectPrecedents;
            _newIndirectPrecedents = tmp;
            _newIndirectPrecedents.Clear();

            var tmpIds = _currentIndirectIds;
            _currentIndirectIds = _newIndirectIds;
            _newIndirectIds = tmpIds;
            _newIndirectIds.Clear();

            return true;
        }

        /// <summary>
        /// Indirect links add no dependents here; this node is registered on each indirect
        /// precedent instead, through AddDependent.
        /// </summary>
        public bool HasDependents()
        {
            return _inner.HasDependents();
        }

        public bool HasDependent(CalculationNode dep)
        {
            return _inner.HasDependent(dep);
        }

        public INodeLinks AddPrecedent(CalculationNode prec)
        {
            _inner = _inner.AddPrecedent(prec);
            return this;
        }

        public INodeLinks AddDependent(CalculationNode dep)
        {
            _inner = _inner.AddDependent(dep);
            return this;
        }

        public INodeLinks RemovePrecedent(CalculationNode prec)
        {
            _inner = _inner.RemovePrecedent(prec);
            return this;
        }
        
        public INodeLinks RemoveDependent(CalculationNode dep)
        {
            _inner = _inner.RemoveDependent(dep);
            return this;
        }

        public IEnumerable<CalculationNode> Dependents => _inner.Dependents;

        public void PreUpdate()
        {
            _inner.PreUpdate();
        }

        public INodeLinks ClearDependents(CalculationNode node, CalculationNodeList nodeList)
        {
            _inner = _inner.ClearDependents(node, nodeList);
            return this;
        }
    }
}
