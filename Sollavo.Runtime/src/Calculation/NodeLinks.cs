/*
 * Stores one calculation node's links to its precedents and dependents, using a representation
 * that grows and shrinks with the link count. Empty holds nothing; NodeLinks1, NodeLinks2 and
 * NodeLinks3 keep one, two or three links per side in fields; NodeLinks keeps them in lists once a
 * side needs a fourth. Every add, remove or clear call returns the INodeLinks to use from then on,
 * which may be a different object, so callers must replace their stored value with the result.
 * Clearing one side also asks each linked node to drop the reverse link and marks the node list
 * for re-sorting.
 */
namespace Sollavo.Runtime.Calculation
{
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// List form, reached only when a side of NodeLinks3 overflows. It never converts back to a
	/// slot form on removal.
	/// </summary>
	public class NodeLinks : INodeLinks
	{
		/// <summary>
		/// Created lazily; null means no links on that side.
		/// </summary>
		protected IList<CalculationNode> _precedents;
		protected IList<CalculationNode> _dependents;

		/// <summary>
		/// Private, so the list form is only built inside this class, from NodeLinks3.Upgrade.
		/// </summary>
		private NodeLinks()
		{
		}

		public bool HasPrecedents()
		{
			return _precedents != null && _precedents.Count > 0;
		}

		public bool HasDependents()
		{
			return _dependents != null && _dependents.Count > 0;
		}

		public bool HasPrecedent(CalculationNode prec)
		{
			// Linear scan by reference; a null argument always gives false.
			return _precedents != null && _precedents.FirstOrDefault(nd => nd == prec) != null;
		}

		public bool HasDependent(CalculationNode dep)
		{
			return _dependents != null && _dependents.FirstOrDefault(nd => nd == dep) != null;
		}

		/// <summary>
		/// Duplicates are not filtered: adding the same node twice stores it twice. The list starts
		/// with room for two.
		/// </summary>
		public INodeLinks AddPrecedent(CalculationNode prec)
		{
			if (_precedents == null)
			{
				_precedents = new List<CalculationNode>(2);
			}
			_precedents.Add(prec);
			return this;
		}

		public INodeLinks AddDependent(CalculationNode dep)
		{
			if (_dependents == null)
			{
				_dependents = new List<CalculationNode>(2);
			}
			_dependents.Add(dep);
			return this;
		}

		/// <summary>
		/// List.Remove drops only the first match; a node that is absent is ignored.
		/// </summary>
		public INodeLinks RemovePrecedent(CalculationNode prec)
		{
			if (_precedents != null)
			{
				_precedents.Remove(prec);
			}
			return this;
		}

		public INodeLinks RemoveDependent(CalculationNode dep)
		{
			if (_dependents != null)
			{
				_dependents.Remove(dep);
			}
			return this;
		}

		/// <summary>
		/// A side with no list reads as an empty sequence, not null.
		/// </summary>
		public IEnumerable<CalculationNode> Precedents { get { return _precedents ?? Enumerable.Empty<CalculationNode>(); } }
		public IEnumerable<CalculationNode> Dependents { get { return _dependents ?? Enumerable.Empty<CalculationNode>(); } }

		/// <summary>
		/// No per-update work for plain links; PostUpdate always reports false.
		/// </summary>
		public void PreUpdate()
		{
		}

		public bool PostUpdate(CalculationNode node)
		{
			return false;
		}

		/// <summary>
		/// Wraps the current links in a NodeLinksWithIndirect and returns the wrapper, so the
		/// caller has to store the result.
		/// </summary>
		public INodeLinks AddIndirectPrecedent(CalculationNode prec)
		{
			NodeLinksWithIndirect updatedLinks = new NodeLinksWithIndirect(this);
			updatedLinks.AddIndirectPrecedent(prec);
			return updatedLinks;
		}

		/// <summary>
		/// The owning node is passed in so that each precedent can be told to drop it from its
		/// dependents. NeedToSort is set only if there were links to break.
		/// </summary>
		public INodeLinks ClearPrecedents(CalculationNode node, CalculationNodeList nodeList)
		{
			if (HasPrecedents())
			{
				nodeList.NeedToSort = true;
				foreach (var prec in _precedents)
				{
					prec.RemoveDependent(node);
				}
			}

			_precedents = null;
			// Falls back to Empty only when the dependents list was never created; an emptied but
			// allocated list keeps this instance.
			return _dependents != null ? this : NodeLinks.Empty;
		}

		public INodeLinks ClearDependents(CalculationNode node, CalculationNodeList nodeList)
		{
			if (HasDependents())
			{
				nodeList.NeedToSort = true;
				foreach (var dep in _dependents)
				{
					dep.RemovePrecedent(node);
				}
			}

			_dependents = null;
			return _precedents != null ? this : NodeLinks.Empty;
		}

		/// <summary>
		/// Holds no state, so one shared instance serves every node without links.
		/// </summary>
		public static readonly INodeLinks Empty = new EmptyNodeLinks();

		/// <summary>
		/// The starting state: each add moves to NodeLinks1, and removing or clearing returns the
		/// same instance.
		/// </summary>
		private class EmptyNodeLinks : INodeLinks
		{
			public EmptyNodeLinks()
			{
			}

			public bool HasPrecedents()
			{
				return false;
			}

			public bool HasDependents()
			{
				return false;
			}

			public bool HasPrecedent(CalculationNode prec)
			{
				return false;	
			}

			public bool HasDependent(CalculationNode dep)
			{
				return false;	
			}

			public INodeLinks AddPrecedent(CalculationNode prec)
			{
				// For example, AddPrecedent(A) gives NodeLinks1 with precedent A and no dependent.
				return new NodeLinks1(prec, null);
			}

			public INodeLinks AddDependent(CalculationNode dep)
			{
				return new NodeLinks1(null, dep);
			}

			public INodeLinks RemovePrecedent(CalculationNode prec)
			{
				return this;
			}

			public INodeLinks RemoveDependent(CalculationNode dep)
			{
				return this;
			}

			public IEnumerable<CalculationNode> Precedents { get { return Enumerable.Empty<CalculationNode>(); } }
			public IEnumerable<CalculationNode> Dependents { get { return Enumerable.Empty<CalculationNode>(); } }

			public void PreUpdate() {}

			public bool PostUpdate(CalculationNode node)
			{
				return false;
			}

			public INodeLinks AddIndirectPrecedent(CalculationNode prec)
			{
				NodeLinksWithIndirect updatedLinks = new NodeLinksWithIndirect(this);
				updatedLinks.AddIndirectPrecedent(prec);
				return updatedLinks;
			}

			public INodeLinks ClearPrecedents(CalculationNode node, CalculationNodeList nodeList)
			{
				return this;
			}

			public INodeLinks ClearDependents(CalculationNode node, CalculationNodeList nodeList)
			{
				return this;
			}
		}

		/// <summary>
		/// One slot per side; either slot may be null while the other is filled.
		/// </summary>
		private class NodeLinks1 : INodeLinks
		{
			private CalculationNode _prec;
			private CalculationNode _dep;

			public NodeLinks1(CalculationNode prec, CalculationNode dep)
			{
				_prec = prec;
				_dep = dep;
			}

			public bool HasPrecedents()
			{
				return _prec != null;
			}

			public bool HasDependents()
			{
				return _dep != null;
			}

			public bool HasPrecedent(CalculationNode prec)
			{
				return _prec == prec;
			}

			public bool HasDependent(CalculationNode dep)
			{
				return _dep == dep;
			}

			/// <summary>
			/// When the slot is taken, moves to NodeLinks2. For example, precedent A plus
			/// AddPrecedent(B) gives NodeLinks2 with precedents A and B and the same dependent.
			/// </summary>
			public INodeLinks AddPrecedent(CalculationNode prec)
			{
				if (_prec == null)
				{
					this._prec = prec;
					return this;
				}
				return new NodeLinks2(_prec, prec, _dep, null);
			}

			public INodeLinks AddDependent(CalculationNode dep)
			{
				if (_dep == null)
				{
					this._dep = dep;
					return this;
				}
				return new NodeLinks2(_prec, null, _dep, dep);
			}

			/// <summary>
			/// A node that doesn't match leaves the state unchanged; once both slots are null the
			/// result is Empty.
			/// </summary>
			public INodeLinks RemovePrecedent(CalculationNode prec)
			{
				if (_prec == prec)
				{
					_prec = null;
				}
				return _prec == null && _dep == null ? NodeLinks.Empty : this;
			}

			public INodeLinks RemoveDependent(CalculationNode dep)
			{
				if (_dep == dep)
				{
					_dep = null;
				}
				return _prec == null && _dep == null ? NodeLinks.Empty : this;
			}

			public IEnumerable<CalculationNode> Precedents
			{
				get
				{
					if (_prec != null)
						yield return _prec;
				}
			}

			public IEnumerable<CalculationNode> Dependents
			{
				get
				{
					if (_dep != null)
						yield return _dep;
				}
			}

			public void PreUpdate() {}

			public bool PostUpdate(CalculationNode node)
			{
				return false;
			}

			public INodeLinks AddIndirectPrecedent(CalculationNode prec)
			{
				NodeLinksWithIndirect updatedLinks = new NodeLinksWithIndirect(this);
				updatedLinks.AddIndirectPrecedent(prec);
				return updatedLinks;
			}

			/// <summary>
			/// Tells the single precedent to drop the owning node, then returns Empty unless a
			/// dependent remains.
			/// </summary>
			public INodeLinks ClearPrecedents(CalculationNode node, CalculationNodeList nodeList)
			{
				if (HasPrecedents())
				{
					nodeList.NeedToSort = true;
					_prec.RemoveDependent(node);
				}

				_prec = null;
				return _prec == null && _dep == null ? NodeLinks.Empty : this;
			}

			public INodeLinks ClearDependents(CalculationNode node, CalculationNodeList nodeList)
			{
				if (HasDependents())
				{
					nodeList.NeedToSort = true;
					_dep.RemovePrecedent(node);
				}

				_dep = null;
				return _prec == null && _dep == null ? NodeLinks.Empty : this;
			}
		}

		/// <summary>
		/// Two slots per side. Slot 1 is always filled before slot 2: adds fill slot 1 first, and
		/// removes move slot 2 into slot 1. This is why HasPrecedents and HasDependents only check
		/// slot 1.
		/// </summary>
		private class NodeLinks2 : INodeLinks
		{
			private CalculationNode _prec1;
			private CalculationNode _dep1;
			private CalculationNode _prec2;
			private CalculationNode _dep2;

			public NodeLinks2(CalculationNode prec1, CalculationNode prec2, CalculationNode dep1, CalculationNode dep2)
			{
				_prec1 = prec1;
				_prec2 = prec2;
				_dep1 = dep1;
				_dep2 = dep2;
			}

			public bool HasPrecedents()
			{
				return _prec1 != null;
			}

			public bool HasDependents()
			{
				return _dep1 != null;
			}

			public bool HasPrecedent(CalculationNode prec)
			{
				return _prec1 == prec || _prec2 == prec;
			}

			public bool HasDependent(CalculationNode dep)
			{
				return _dep1 == dep || _dep2 == dep;
			}

			/// <summary>
			/// A third link on either side moves to NodeLinks3.
			/// </summary>
			public INodeLinks AddPrecedent(CalculationNode prec)
			{
				if (_prec2 == null)
				{
					if (_prec1 == null)
					{
						this._prec1 = prec;
					}
					else
					{
						_prec2 = prec;
					}
					return this;
				}
				return Upgrade(prec, null);
			}

			public INodeLinks AddDependent(CalculationNode dep)
			{
				if (_dep2 == null)
				{
					if (_dep1 == null)
					{
						this._dep1 = dep;
					}
					else
					{
						_dep2 = dep;
					}
					return this;
				}
				return Upgrade(null, dep);
			}

			/// <summary>
			/// The new node goes into the third slot of its own side; the other side's third slot
			/// is null.
			/// </summary>
			private INodeLinks Upgrade(CalculationNode prec, CalculationNode dep)
			{
				return new NodeLinks3(_prec1, _prec2, prec, _dep1, _dep2, dep);
			}

			/// <summary>
			/// Example: precedents A and B with dependent X; RemovePrecedent(A) leaves B in slot 1,
			/// and Downgrade returns NodeLinks1(B, X).
			/// </summary>
			public INodeLinks RemovePrecedent(CalculationNode prec)
			{
				if (_prec1 == prec)
				{
					_prec1 = _prec2;
					_prec2 = null;
				}
				else if (_prec2 == prec)
				{
					_prec2 = null;
				}
				return Downgrade();
			}

			public INodeLinks RemoveDependent(CalculationNode dep)
			{
				if (_dep1 == dep)
				{
					_dep1 = _dep2;
					_dep2 = null;
				}
				else if (_dep2 == dep)
				{
					_dep2 = null;
				}
				return Downgrade();
			}

			/// <summary>
			/// Moves down to NodeLinks1 only when neither side uses slot 2, and to Empty when slot
			/// 1 on both sides is empty too.
			/// </summary>
			private INodeLinks Downgrade()
			{
				return _prec2 == null && _dep2 == null ?
					_prec1 == null && _dep1 == null ? NodeLinks.Empty : new NodeLinks1(_prec1, _dep1) :
					this;
			}

			public IEnumerable<CalculationNode> Precedents
			{
				get
				{
					if (_prec1 != null)
						yield return _prec1;
					if (_prec2 != null)
						yield return _prec2;
				}
			}

			public IEnumerable<CalculationNode> Dependents
			{
				get
				{
					if (_dep1 != null)
						yield return _dep1;
					if (_dep2 != null)
						yield return _dep2;
				}
			}

			public void PreUpdate() {}

			public bool PostUpdate(CalculationNode node)
			{
				return false;
			}

			public INodeLinks AddIndirectPrecedent(CalculationNode prec)
			{
				NodeLinksWithIndirect updatedLinks = new NodeLinksWithIndirect(this);
				updatedLinks.AddIndirectPrecedent(prec);
				return updatedLinks;
			}

			/// <summary>
			/// Breaks both reverse links, empties the precedent side, then Downgrade returns
			/// NodeLinks1 holding just the dependents (if one dependent is left), Empty, or this.
			/// </summary>
			public INodeLinks ClearPrecedents(CalculationNode node, CalculationNodeList nodeList)
			{
				if (HasPrecedents())
				{
					nodeList.NeedToSort = true;
					if (_prec1 != null)
					{
						_prec1.RemoveDependent(node);
					}

					if (_prec2 != null)
					{
						_prec2.RemoveDependent(node);
					}
				}

				_prec1 = _prec2 = null;
				return Downgrade();
			}

			public INodeLinks ClearDependents(CalculationNode node, CalculationNodeList nodeList)
			{
				if (HasDependents())
				{
					nodeList.NeedToSort = true;
					if (_dep1 != null)
					{
						_dep1.RemovePrecedent(node);
					}

					if (_dep2 != null)
					{
						_dep2.RemovePrecedent(node);
					}
				}

				_dep1 = _dep2 = null;
				return Downgrade();
			}
		}

		/// <summary>
		/// Three slots per side, filled from slot 1 upward and kept compact on removal, as in
		/// NodeLinks2.
		/// </summary>
		private class NodeLinks3 : INodeLinks
		{
			private CalculationNode _prec1;
			private CalculationNode _prec2;
			private CalculationNode _prec3;
			private CalculationNode _dep1;
			private CalculationNode _dep2;
			private CalculationNode _dep3;

			public NodeLinks3(CalculationNode prec1, CalculationNode prec2, CalculationNode prec3, CalculationNode dep1, CalculationNode dep2, CalculationNode dep3)
			{
				_prec1 = prec1;
				_prec2 = prec2;
				_prec3 = prec3;
				_dep1 = dep1;
				_dep2 = dep2;
				_dep3 = dep3;
			}

			public bool HasPrecedents()
			{
				return _prec1 != null;
			}

			public bool HasDependents()
			{
				return _dep1 != null;
			}

			public bool HasPrecedent(CalculationNode prec)
			{
				return _prec1 == prec || _prec2 == prec || _prec3 == prec;
			}

			public bool HasDependent(CalculationNode dep)
			{
				return _dep1 == dep || _dep2 == dep || _dep3 == dep;
			}

			/// <summary>
			/// Fills the first free slot; a fourth precedent moves the whole set to the list form.
			/// </summary>
			public INodeLinks AddPrecedent(CalculationNode prec)
			{
				if (_prec1 == null)
				{
					_prec1 = prec;
				}
				else if (_prec2 == null)
				{
					_prec2 = prec;
				}
				else if (_prec3 == null)
				{
					_prec3 = prec;
				}
				else
				{
					return Upgrade(prec, null);
				}
				return this;
			}

			public INodeLinks AddDependent(CalculationNode dep)
			{
				if (_dep1 == null)
				{
					_dep1 = dep;
				}
				else if (_dep2 == null)
				{
					_dep2 = dep;
				}
				else if (_dep3 == null)
				{
					_dep3 = dep;
				}
				else
				{
					return Upgrade(null, dep);
				}
				return this;
			}

			/// <summary>
			/// The nested checks rely on the slots being compact. Existing links are copied in slot
			/// order, dependents before precedents, and the new node is appended after them, so its
			/// side keeps its insertion order.
			/// </summary>
			private INodeLinks Upgrade(CalculationNode prec, CalculationNode dep)
			{
				NodeLinks links = new NodeLinks();
				if (_dep1 != null)
				{
					links.AddDependent(_dep1);
					if (_dep2 != null)
					{
						links.AddDependent(_dep2);
						if (_dep3 != null)
						{
							links.AddDependent(_dep3);
						}
					}
				}
				if (_prec1 != null)
				{
					links.AddPrecedent(_prec1);
					if (_prec2 != null)
					{
						links.AddPrecedent(_prec2);
						if (_prec3 != null)
						{
							links.AddPrecedent(_prec3);
						}
					}
				}
				if (prec != null)
				{
					links.AddPrecedent(prec);
				}
				if (dep != null)
				{
					links.AddDependent(dep);
				}
				return links;
			}

			/// <summary>
			/// Later slots shift down to close the gap left by the removed node.
			/// </summary>
			public INodeLinks RemovePrecedent(CalculationNode prec)
			{
				if (_prec1 == prec)
				{
					_prec1 = _prec2;
					_prec2 = _prec3;
					_prec3 = null;
				}
				else if (_prec2 == prec)
				{
					_prec2 = _prec3;
					_prec3 = null;
				}
				else if (_prec3 == prec)
				{
					_prec3 = null;
				}
				return Downgrade();
			}

			public INodeLinks RemoveDependent(CalculationNode dep)
			{
				if (_dep1 == dep)
				{
					_dep1 = _dep2;
					_dep2 = _dep3;
					_dep3 = null;
				}
				else if (_dep2 == dep)
				{
					_dep2 = _dep3;
					_dep3 = null;
				}
				else if (_dep3 == dep)
				{
					_dep3 = null;
				}
				return Downgrade();
			}

			/// <summary>
			/// Picks the smallest form that fits. For example, precedents A, B and C with no
			/// dependents: removing C leaves slot 3 empty on both sides while slot 2 holds B, which
			/// gives NodeLinks2(A, B, null, null).
			/// </summary>
			private INodeLinks Downgrade()
			{
				return _prec3 == null && _dep3 == null ?
					_prec2 == null && _dep2 == null ?
					_prec1 == null && _dep1 == null ? NodeLinks.Empty : new NodeLinks1(_prec1, _dep1) :
					new NodeLinks2(_prec1, _prec2, _dep1, _dep2) :
					this;
			}

			public IEnumerable<CalculationNode> Precedents
			{
				get
				{
					if (_prec1 != null)
						yield return _prec1;
					if (_prec2 != null)
						yield return _prec2;
					if (_prec3 != null)
						yield return _prec3;
				}
			}

			public IEnumerable<CalculationNode> Dependents
			{
				get
				{
					if (_dep1 != null)
						yield return _dep1;
					if (_dep2 != null)
						yield return _dep2;
					if (_dep3 != null)
						yield return _dep3;
				}
			}

			public void PreUpdate() {}

			public bool PostUpdate(CalculationNode node)
			{
				return false;
			}

			public INodeLinks AddIndirectPrecedent(CalculationNode prec)
			{
				NodeLinksWithIndirect updatedLinks = new NodeLinksWithIndirect(this);
				updatedLinks.AddIndirectPrecedent(prec);
				return updatedLinks;
			}

			/// <summary>
			/// Tells each precedent to drop the owning node, then empties all three slots and lets
			/// Downgrade pick the smaller form.
			/// </summary>
			public INodeLinks ClearPrecedents(CalculationNode node, CalculationNodeList nodeList)
			{
				if (HasPrecedents())
				{
					nodeList.NeedToSort = true;
					if (_prec1 != null)
					{
						_prec1.RemoveDependent(node);
					}

					if (_prec2 != null)
					{
						_prec2.RemoveDependent(node);
					}

					if (_prec3 != null)
					{
						_prec3.RemoveDependent(node);
					}
				}

				_prec1 = _prec2 = _prec3 = null;
				return Downgrade();
			}

			public INodeLinks ClearDependents(CalculationNode node, CalculationNodeList nodeList)
			{
				if (HasDependents())
				{
					nodeList.NeedToSort = true;
					if (_dep1 != null)
					{
						_dep1.RemovePrecedent(node);
					}

					if (_dep2 != null)
					{
						_dep2.RemovePrecedent(node);
					}

					if (_dep3 != null)
					{
						_dep3.RemovePrecedent(node);
					}
				}

				_dep1 = _dep2 = _dep3 = null;
				return Downgrade();
			}
		}
	}
}
