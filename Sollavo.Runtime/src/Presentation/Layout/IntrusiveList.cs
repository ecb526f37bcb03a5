using System.Collections;
using System.Collections.Generic;

namespace Sollavo.Runtime.Presentation.Layout
{
	/// <summary>
	/// A node that carries its own links, so it can sit in one IntrusiveList at a time without a
	/// separate list cell.
	/// </summary>
	public interface IIntrusiveListNode<TNode> where TNode : class
	{
		TNode NextNode { get; set; }
		TNode PrevNode { get; set; }
	}

	/// <summary>
	/// A doubly linked list threaded through its nodes' own NextNode and PrevNode links; a node
	/// leaves the list with its links cleared.
	/// </summary>
	public class IntrusiveList<TNode> : IEnumerable<TNode> where TNode : class, IIntrusiveListNode<TNode>
	{
		public TNode FirstNode { get; private set; }

		public TNode LastNode { get; private set; }

		public bool IsEmpty => FirstNode == null;

		public bool NotEmpty => FirstNode != null;

		public void PushBack(TNode node)
		{
			node.PrevNode = LastNode;
			node.NextNode = null;
			if (LastNode == null)
			{
				FirstNode = node;
			}
			else
			{
				LastNode.NextNode = node;
			}
			LastNode = node;
		}

		/// <summary>
		/// Inserts node before next; a null next appends it.
		/// </summary>
		public void InsertBefore(TNode next, TNode node)
		{
			if (next == null)
			{
				PushBack(node);
				return;
			}
			node.NextNode = next;
			node.PrevNode = next.PrevNode;
			if (next.PrevNode == null)
			{
				FirstNode = node;
			}
			else
			{
				next.PrevNode.NextNode = node;
			}
			next.PrevNode = node;
		}

		public void Remove(TNode node)
		{
			if (node.PrevNode == null)
			{
				FirstNode = node.NextNode;
			}
			else
			{
				node.PrevNode.NextNode = node.NextNode;
			}
			if (node.NextNode == null)
			{
				LastNode = node.PrevNode;
			}
			else
			{
				node.NextNode.PrevNode = node.PrevNode;
			}
			node.NextNode = null;
			node.PrevNode = null;
		}

		/// <summary>
		/// Removes and returns the first node, or null when the list is empty.
		/// </summary>
		public TNode PopFront()
		{
			var node = FirstNode;
			if (node != null)
			{
				Remove(node);
			}
			return node;
		}

		public IEnumerator<TNode> GetEnumerator()
		{
			for (var node = FirstNode; node != null; node = node.NextNode)
			{
				yield return node;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
