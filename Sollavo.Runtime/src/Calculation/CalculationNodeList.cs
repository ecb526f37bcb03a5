using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Gibraltar.Agent;
using Sollavo.Core.Diagnostics;

namespace Sollavo.Runtime.Calculation
{
	/// <summary>
	/// Node list class uses intrusive list to linked participating calculation nodes quickly than .NET list because linked list not re-allocate every time
	/// </summary>
	public class CalculationNodeList
	{
		/// <summary>
		/// Doubly linked list whose links live on the nodes themselves; a node's Owner field
		/// ensures it sits in at most one list at a time.
		/// </summary>
		private class IntrusiveList : ICalculationNodeIntrusiveList, IEnumerable<CalculationNode>
		{
			internal CalculationNode FirstNode, LastNode;
			public int Count;

			public IntrusiveList()
			{
				FirstNode = null;
				LastNode = null;
			}

			public bool IsEmpty => (FirstNode == null);

			public IEnumerator<CalculationNode> GetEnumerator()
			{
				return new IntrusiveListForwardEnumerator(this);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return new IntrusiveListForwardEnumerator(this);
			}

			private class IntrusiveListForwardEnumerator : IEnumerator<CalculationNode>
			{
				private readonly IntrusiveList _list;
				private CalculationNode _currentNode;

				public IntrusiveListForwardEnumerator(IntrusiveList list)
				{
					_list = list;
					_currentNode = null;
				}

				public CalculationNode Current => _currentNode;

				public void Dispose()
				{
				}

				object IEnumerator.Current => _currentNode;

				/// <summary>
				/// The enumerator follows NextNode live, so removing the current node during a
				/// foreach clears its links and ends the walk early.
				/// </summary>
				public bool MoveNext()
				{
					if (_currentNode == null)
						_currentNode = _list.FirstNode;
					else
						_currentNode = _currentNode.NextNode;

					return _currentNode != null;
				}

				public void Reset()
				{
					_currentNode = null;
				}
			}

			/// <summary>
			/// Removes and returns the calculation node at the front of the list
			/// </summary>
			/// <returns></returns>
			public CalculationNode PopFront()
			{
				// Returns null on an empty list rather than throwing.
				var node = FirstNode;
				if (node != null)
					Remove(node);
				return node;
			}

			/// <summary>
			/// Insert a calculation node at the end of the list
			/// </summary>
			/// <param name="node">CalculationNode to insert.</param>
			/// <returns>false if the node already belongs to a list</returns>
			public bool PushBack(CalculationNode node)
			{
				// Refusing nodes already owned keeps a node from being threaded into two lists,
				// which would corrupt both chains.
				if (node.Owner != null)
				{
					return false;
				}

				node.Owner = this;
				if (FirstNode == null)
				{
					FirstNode = node;
					LastNode = node;
					node.NextNode = null;
					node.PrevNode = null;
				}
				else
				{
					node.NextNode = null;
					node.PrevNode = LastNode;
					LastNode.NextNode = node;
					LastNode = node;
				}

				Count++;
				return true;
			}

			/// <summary>
			/// Removes any calculation node from the list defined by this calculation node list. If the item is not in the list, then nothing happens.
			/// </summary>
			/// <param name="node">CalculationNode to remove.</param>
			public void Remove(CalculationNode node)
			{
				// A null node is only logged here; execution goes on and the Owner check below
				// then throws.
				if (node == null)
				{
					Gibraltar.Agent.Log.Error("CalcEngine", "Node removal invalid state assertion", "Tried to remove a node, but it was null (concurrent sorts: {0})".FormatWith(_concurrentSortCount));
				}

				// Nodes owned by another list are ignored, so Remove is safe to call
				// speculatively.
				if (node.Owner != this) return;

				if (node == FirstNode)
				{
					if (node == LastNode)
					{
						FirstNode = null;
						LastNode = null;
					}
					else
					{
						FirstNode = node.NextNode;

						if (FirstNode == null)
						{
							Gibraltar.Agent.Log.Error("CalcEngine", "Node removal invalid state assertion", "Tried to remove head node from a list that contains more elements, but node.NextNode was null (concurrent sorts: {0})".FormatWith(_concurrentSortCount));
						}

						FirstNode.PrevNode = null;
					}

				}
				else if (node == LastNode)
				{
					LastNode = node.PrevNode;

					if (LastNode == null)
					{
						Gibraltar.Agent.Log.Error("CalcEngine", "Node removal invalid state assertion", "Tried to remove tail node from a list that contains more elements, but node.PrevNode was null (concurrent sorts: {0})".FormatWith(_concurrentSortCount));
					}

					LastNode.NextNode = null;
				}
				else
				{
					var prevNode = node.PrevNode;
					var nextNode = node.NextNode;

					if (prevNode == null)
					{
						Gibraltar.Agent.Log.Error("CalcEngine", "Node removal invalid state assertion", "Tried to remove a node from the middle of the list, but node.PrevNode was null (concurrent sorts: {0})".FormatWith(_concurrentSortCount));
					}

					if (nextNode == null)
					{
						Gibraltar.Agent.Log.Error("CalcEngine", "Node removal invalid state assertion", "Tried to remove a node from the middle of the list, but node.NextNode was null (concurrent sorts: {0})".FormatWith(_concurrentSortCount));
					}

					prevNode.NextNode = nextNode;
					nextNode.PrevNode = prevNode;
				}

				// Clearing Owner and links lets the node be pushed into another list afterwards.
				node.Owner = null;
				node.PrevNode = null;
				node.NextNode = null;
				Count--;
			}
		}

		#region Members

		/// <summary>
		/// Dirty flags read by the caller to decide whether to rebuild precedents, sort, or
		/// recalculate before the next calculation pass.
		/// </summary>
		public bool NeedToRebuildPrecedents;
		public bool NeedToSort;
		public bool NeedsRecalc;
		
		private bool _hasCycles;
		public bool HasCycles => _hasCycles;

		/// <summary>
		/// count of the number of calculation nodes - this doesn't include non-participating nodes
		/// </summary>
		public int Count => _participants.Count;

		/// <summary>
		/// count of the number of active dormant calculation nodes 
		/// </summary>
		public int CountDormantNodes(DormantType type)
		{
			// Returns -1 when no node of that type was ever sidelined, to tell it apart from a
			// registered but empty group.
			if (_dormantParticipants.ContainsKey(type))
				return _dormantParticipants[type].Count;
			else
				return -1;
		}

		private readonly HashSet<int> _circularFeedbackNodeIds = new HashSet<int>();

		public bool IsCircularFeedbackPoint(CalculationNode node)
		{
			return _circularFeedbackNodeIds.Contains(node.Id);
		}

		private readonly HashSet<int> _dirtiedByReference = new HashSet<int>();
		private CalculationNodeList.IntrusiveList _participants = new CalculationNodeList.IntrusiveList();
		private readonly IntrusiveList _nonParticipants = new IntrusiveList();
		private Dictionary<DormantType, List<CalculationNode>> _dormantParticipants = new Dictionary<DormantType, List<CalculationNode>>();
		private readonly HashSet<int> _ignoreArrayComparison = new HashSet<int>();
		HashSet<DormantType> _activatedDormantCollections = new HashSet<DormantType>();

		private ulong _masterChangeId;
		/// <summary>
		/// Starts at 1 so that nodes with a default VisitId of 0 begin unvisited.
		/// </summary>
		private ushort _masterVisitId = 1;
		private List<DormantType> _dormantTypesList= new List<DormantType>() { DormantType.Diags, DormantType.EducationExpenseOpt, DormantType.Efile, DormantType.Print};

		/// <summary>
		/// Id used to track calculated locations derived from this list.
		/// </summary>
		public bool IsVisited(CalculationNode node)
		{
			return node.VisitId == _masterVisitId;
		}
		public void SetVisited(CalculationNode node)
		{
			node.VisitId = _masterVisitId;
		}
		public void ClearVisited()
		{
			// Bumping the stamp marks every node unvisited in one step without walking the list; a
			// ushort wraps after 65535 clears, so very old stamps can match again.
			_masterVisitId++;
		}

		public bool IsChanged(CalculationNode node)
		{
			// A node counts as changed while its ChangeId is above the master; ClearChanged raises
			// the master, so all earlier changes expire at once.
			return node.ChangeId > _masterChangeId;
		}
		public void SetChanged(CalculationNode node)
		{
			node.ChangeId = _masterChangeId + 1;
		}
		public void ClearChanged()
		{
			_masterChangeId++;
		}

		internal void ClearInternalState()
		{
			_dirtiedByReference.Clear();
			_ignoreArrayComparison.Clear();
		}

		public bool WasDirtiedByReference(CalculationNode node)
		{
			return _dirtiedByReference.Contains(node.Id);
		}
		public void SetDirtiedByReference(CalculationNode node)
		{
			_dirtiedByReference.Add(node.Id);
		}

		public bool IgnoreArrayComparison(CalculationNode node)
		{
			return _ignoreArrayComparison.Contains(node.Id);
		}

		public void SetIgnoreArrayComparison(CalculationNode node)
		{
			_ignoreArrayComparison.Add(node.Id);
		}

		#endregion

		#region ClearCacheRegion

		#region SelectiveCache

		public void SelectiveCacheReset()
		{
			using (Log.CreateScope("SelectiveCacheReset"))
			{
				DoSelectiveCacheReset();
			}
		}

		private void DoSelectiveCacheReset()
		{
			ClearVisited();
			// Visited flags stop a dependent shared by several changed nodes from being cleared
			// more than once.
			for (var nd = _participants.FirstNode; nd != null; nd = nd.NextNode)
			{
				if (!IsVisited(nd) && nd.IsChanged)
					ResetCacheOnDependents(nd);
			}
		}

		/// <summary>
		/// Depth-first: dependents are cleared before this node, and the node is marked visited
		/// first so cycles do not recurse forever.
		/// </summary>
		public void ResetCacheOnDependents(CalculationNode node)
		{
			SetVisited(node);
			foreach (var dependent in node.Dependents)
			{
				if (!IsVisited(dependent))
					ResetCacheOnDependents(dependent);
			}
			node.ClearCache();
		}

		#endregion

		#endregion

		#region Core manful calculation node methods



		/// <summary>
		/// Creates a dependency between a precedent calculation node and a dependent calculation node.
		/// Flags the node list for sorting.
		/// </summary>
		/// <param name="precedent"></param>
		/// <param name="dependent"></param>
		public void Link(CalculationNode precedent, CalculationNode dependent)
		{
			precedent.AddDependent(dependent);
			dependent.AddPrecedent(precedent);
			// Both sides are linked so forward and backward walks agree; sort order is now stale.
			NeedToSort = true;
		}

		/// <summary>
		/// Removes a dependency between a precedent calculation node and a dependent calculation node.
		/// Flags the node list for sorting.
		/// </summary>
		/// <param name="precedent"></param>
		/// <param name="dependent"></param>
		public void Unlink(CalculationNode precedent, CalculationNode dependent)
		{
			precedent.RemoveDependent(dependent);
			dependent.RemovePrecedent(precedent);
			NeedToSort = true;
		}

		/// <summary>
		/// Adds a node to the node list. Flags the node list as needing precedents rebuilt and for sorting. Flags
		/// the node list as being potentially dirty.
		/// </summary>
		private void Add(CalculationNode cd)
		{
			// We need to flag both things because you can add nodes that don't change links.
			// In this case the node needs recalc, but it's sort order and dependents may not.
			if (_participants.PushBack(cd))
			{
				NeedToSort = true;
				NeedToRebuildPrecedents = true;
			}

			NeedsRecalc = true;
		}

		public bool Contains(CalculationNode cd)
		{
			return _participants.Contains(cd);
		}

		public IEnumerable<CalculationNode> CalcParticipants => _participants;

		#endregion

		#region SortAndCycleRegion

		/// <summary>
		/// Post-order walk of precedents: a node is moved to the new list only after all its
		/// precedents, giving inputs-first order.
		/// </summary>
		private void DoRecurseSort(CalculationNodeList.IntrusiveList sourceList, CalculationNode el)
		{
			SetVisited(el);

			foreach (var precedent in el.Precedents)
			{
				if (!IsVisited(precedent))
					DoRecurseSort(sourceList, precedent);
			}
			// New precedents may have appeared; this could cause duplication of existing nodes; so check flag each time
			if (el.IsActiveParticipant)
			{
				sourceList.Remove(el);
				_participants.PushBack(el);
			}
		}

		/// <summary>
		/// Sorts the nodes so that precedents appear before dependents.
		/// </summary>
		public virtual void SortDependencies()
		{
			// Static counter only feeds the removal diagnostics, to show whether sorts overlapped.
			_concurrentSortCount++;

			using (Log.CreateScope("SortDependencies"))
			{
				DoSortDependencies();
			}

			_concurrentSortCount--;
		}

		private void DoSortDependencies()
		{
			// Nodes are drained from the old list into a fresh one; the loop ends because every
			// DoRecurseSort call removes its start node from sourceList.
			var sourceList = _participants;
			_participants = new IntrusiveList();
			ClearVisited();
			while (!sourceList.IsEmpty)
			{
				var el = sourceList.FirstNode;
				DoRecurseSort(sourceList, el);
			}
			_hasCycles = FindCycles();

			NeedToSort = false;
		}

		private bool FindCycles()
		{
			var foundCycles = false;
			_circularFeedbackNodeIds.Clear();
			ClearVisited();
			// After sorting, any precedent not yet visited when its dependent is reached must come
			// later in the order, which only a cycle can cause; that precedent is recorded as the
			// feedback point.
			for (var nd = _participants.FirstNode; nd != null; nd = nd.NextNode)
			{
				SetVisited(nd);
				foreach (var precedent in nd.Precedents)
				{
					if (!IsVisited(precedent))
					{
						foundCycles = true;
						_circularFeedbackNodeIds.Add(precedent.Id);
					}
				}
			}
			return foundCycles;
		}

		#endregion

		#region RebuildPrecedents

		/// <summary>
		/// Rebuild the precedent/dependent links between cells that have expressions that have volatile
		/// dependencies on other cells.
		/// </summary>
		public void RebuildPrecedents(ICalculationContext coreContext)
		{
			var nd = _participants.FirstNode;
			while (nd != null)
			{
				if (nd.NeedToRebuildPrecedents)
				{
					// The only way for NeedToRebuildPrecedents to get set is for the
					// configure statement (and CalcElement) to be an updatable element.
					if (nd.CalcElement.IsUpdatable)
						nd.CalcElement.UpdatableElement.RebuildPrecedents(coreContext, nd);
					nd.ClearNeedToRebuildPrecendents();
				}
				// Read before Sideline, since Sideline clears the node's NextNode.
				var nextNd = nd.NextNode; // Need to be careful in case we remove next items from the set...
				// Static nodes with no dependents feed nothing, so they are moved out of the
				// calculation list.
				if (nd.HasStaticData && !nd.HasDependents) // HasDependents is important for static nodes (push data) and for dynamic (but non-participating) data
					Sideline(nd);
				nd = nextNd;
			}
			NeedToRebuildPrecedents = false;
		}

		/// <summary>
		/// Essentially this removes a node from the list of participants, but keeps that node in the
		/// list of known nodes as opposed to deleting it entirely.
		/// </summary>
		internal void Sideline(CalculationNode node)
		{
			_participants.Remove(node);
			_nonParticipants.PushBack(node);
		}

		internal void SidelineDormantCalc(CalculationNode node, DormantType type, bool makeActive)
		{
			if (type == DormantType.None)
				return;

			// Creates the list for a type on first use.
			if (_dormantParticipants.Count <= 0 || (!_dormantParticipants.ContainsKey(type)))
				_dormantParticipants[type] = new List<CalculationNode>();

			// With makeActive the node stays in the participants and is only recorded against its
			// group.
			if (!makeActive)
			{
				_participants.Remove(node);
				NeedToSort = true;
			}
			_dormantParticipants[type].Add(node);
		}

		int _activateTemporaryNodesMethodCalledCount = 0;
		/// <summary>
		/// Types is a flag set; each listed group whose bit is set is pushed back into the
		/// participants. PushBack skips nodes that are already present.
		/// </summary>
		public void ActivateTemporaryNodes(DormantType types)
		{
			int countBefore = _participants.Count;
			_activateTemporaryNodesMethodCalledCount++;
			// Only the groups in _dormantTypesList are checked, so a flag not listed there is
			// never activated.
			foreach (var type in _dormantTypesList)
			{
				if ((types & type) != 0 && _dormantParticipants.ContainsKey(type))
				{
					foreach (var nd in _dormantParticipants[type])
					{
						nd.IsActiveParticipant = true;
						_participants.PushBack(nd);
					}
					_activatedDormantCollections.Add(type);
				}
			}
			// Newly active nodes have no links yet, so precedents must be rebuilt.
			if (_participants.Count != countBefore)
				NeedToRebuildPrecedents = true;
		}

		/// <summary>
		/// Eliminates the extraneous nodes created by ActivateTemporaryNodes()
		/// </summary>
		public bool DeactivateTemporaryNodes()
		{
			int countBefore = _participants.Count;
			// Calls nest: only the last Deactivate matching the outermost Activate actually
			// removes the nodes; earlier calls return false.
			_activateTemporaryNodesMethodCalledCount--;
			if (_activateTemporaryNodesMethodCalledCount > 0)
			{
				return false;
			}
			foreach (var type in _activatedDormantCollections)
			{
				foreach (var nd in _dormantParticipants[type])
				{
					nd.IsActiveParticipant = false;
					_participants.Remove(nd);
				}
			}
			if (_participants.Count != countBefore)
				NeedToRebuildPrecedents = true;

			_activatedDormantCollections.Clear();
			return true;
		}

		/// <summary>
		/// Returns a sidelined node to the list of participants.
		/// </summary>
		/// <param name="node"></param>
		internal void Participate(CalculationNode node)
		{
			// Nodes flagged inactive stay sidelined.
			if (!node.IsActiveParticipant) return;
			_nonParticipants.Remove(node);
			Add(node);
		}
		#endregion

		/// <summary>
		/// Create a node and add it to the node list.
		/// </summary>
		public CalculationNode CreateNode(ICalculationElement element = null)
		{
			var newNode = new CalculationNode(this, element);
			Add(newNode);
			return newNode;
		}

		/// <summary>
		/// Sets all of the nodes in the list to dirty.
		/// </summary>
		public void SetAllDirty()
		{
			for (var nd = _participants.FirstNode; nd != null; nd = nd.NextNode)
				nd.IsDirty = true;
		}

		/// <summary>
		/// Ids start at 0 because the sequence starts at -1 and is incremented before it is
		/// returned.
		/// </summary>
		private int _idSequence = -1;
		internal int GetId()
		{
			_idSequence++;
			return _idSequence;
		}
		public void StartMacroEvaluation()
		{
			Log.Trace("Start Macro Evaluation");
		}

		public void EndMacroEvaluation()
		{
			Log.Trace("End Macro Evaluation");
		}

		public void RemoveNode(CalculationNode node)
		{
			node.ClearAllViewRelationships();
			_participants.Remove(node);
			// Dependents are marked dirty after removal so they recalculate without this input.
			node.MarkDependentsDirty();
		}

		private static readonly ILog Log = LogFactory.Create(LogTypes.Calculation);

		// reset this to zero at start of a unit test (ConfigFileTests) because the test was intermittently
		// failing like so:
		//     CalcNodeLists.SortDependencies() trying to sort while another sort was already in progress and not finished
		// this resets that
		private static int _concurrentSortCount = 0;
	}
}
