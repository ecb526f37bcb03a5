/*
 * Reconciles an ordered list of items with a sorted run of keys. StartUpdate puts a cursor on the
 * first node. Each GetOrCreateItem call, with keys ascending by CompareKey, discards items that
 * sort before the key, then either reuses an equal item or inserts a new one before the cursor.
 * FinishUpdate drops the cursor node and everything after it. Nodes discarded in GetOrCreateItem
 * go to a spare list that CreateNode reuses. Outside an update, FindItem searches from the
 * cursor's position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Sollavo.Core.Collections;

namespace Sollavo.Runtime.Presentation.Layout
{
	public abstract class Wrinkle<TItem, TKey> : IWrinkle<TItem, TKey>
	{
		private readonly IntrusiveList<WrinkleNode<TItem>> _list = new IntrusiveList<WrinkleNode<TItem>>();
		private readonly IntrusiveList<WrinkleNode<TItem>> _spareNodes = new IntrusiveList<WrinkleNode<TItem>>();

		protected abstract TItem CreateItem(TKey key);
		protected abstract int CompareKey(TItem item, TKey key);
		protected abstract int CompareKey(TKey key1, TKey key2);

		public IEnumerator<TItem> GetEnumerator()
		{
			return _list.Select(i => i.Item).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void StartUpdate()
		{
			_next = _list.FirstNode;
			_started = true;
			_updating = true;
		}

		/// <summary>
		/// Compiled into callers only when DEBUGCHECKKEY is defined. It throws outside an update
		/// and records each key as _lastKey; the first key after StartUpdate only starts the run.
		/// </summary>
		[Conditional("DEBUGCHECKKEY")]
		private void CheckKey(TKey key)
		{
			if (!_updating) throw new InvalidOperationException("Called GetOrCreateItem outside of update cycle");

			if (_started)
			{
				_lastKey = key;
				_started = false;
				return;
			}

			CompareKey(_lastKey, key);
			_lastKey = key;
		}

		private WrinkleNode<TItem> CreateNode(TItem item)
		{
			var node = _spareNodes.PopFront() ?? new WrinkleNode<TItem>();
			node.Item = item;
			return node;
		}

		/// <summary>
		/// Only valid once no update is running. It moves the cursor forward or back from where it
		/// was, and on a match leaves the cursor just past the found item. With items 2, 4, 6 and
		/// the cursor on 4, key 6 returns 6, while key 5 returns default and leaves the cursor on
		/// 4.
		/// </summary>
		public TItem FindItem(TKey key)
		{
			if (_updating) throw new InvalidOperationException("Called FindItem within full update cycle");
			if (_next == null) return default(TItem);
			var compare = CompareKey(_next.Item, key);
			for (;;)
			{
				if (compare == 0)
				{
					var ret = _next.Item;
					_next = _next.NextNode;
					return ret;
				}
				if (compare < 0)
				{
					var nextNode = _next.NextNode;
					if (nextNode == null) return default(TItem);
					compare = CompareKey(nextNode.Item, key);
					// Keeps stepping forward while later items still sort at or before the key.
					if (compare > 0) return default(TItem);
					_next = nextNode;
					continue;
				}
				// compare > 0
				{
					var prevNode = _next.PrevNode;
					if (prevNode == null) return default(TItem);
					compare = CompareKey(prevNode.Item, key);
					if (compare < 0) break;
					_next = prevNode;
				}
			}
			return default(TItem);
		}

		/// <summary>
		/// With items 1, 3, 5 and keys 3 then 4: key 3 removes 1 and returns 3, key 4 inserts a new
		/// item before 5, and FinishUpdate then removes 5.
		/// </summary>
		public TItem GetOrCreateItem(TKey key)
		{
			TItem createdItem;
			WrinkleNode<TItem> createdNode;

			var compare = 0;

			while (_next != null && (compare = CompareKey(_next.Item, key)) < 0)
			{
				// _next comes before key, delete it
				var node = _next.NextNode;
				_list.Remove(_next);
				_spareNodes.PushBack(_next);
				_next = node;
			}

			// Here _next.Item >= key or (_next == null and _this is the end of list)

			if (_next == null)
			{
				// Either empty list or reached the end of the list, _this is after last node
				createdNode = CreateNode(createdItem = CreateItem(key));
				_list.PushBack(createdNode);
				return createdItem;
			}

			if (compare == 0)
			{
				// _next.Item == _key
				var node = _next.Item;
				_next = _next.NextNode;
				return node;
			}

			// We have _key < _next.Item and _key != _next.Item, thus _key < _next.Item insert before
			createdNode = CreateNode(createdItem = CreateItem(key));
			_list.InsertBefore(_next, createdNode);

			return createdItem;
		}

		public void FinishUpdate()
		{
			if (_updating) _updating = false;
			else throw new InvalidOperationException("Called FinishUpdate outside of update cycle");

			if (_next != null)
			{
				while (_next.NextNode != null)
					_list.Remove(_next.NextNode);

				_list.Remove(_next);
				_next = _list.FirstNode;
			}
		}

		public bool IsEmpty
		{
			get { return _list.IsEmpty; }
		}

		public bool NotEmpty
		{
			get { return _list.NotEmpty; }
		}

		private TKey _lastKey;
		private bool _started;
		private bool _updating;

		/// <summary>
		/// The cursor: the next existing node a key is matched against, or null once the cursor is
		/// past the end.
		/// </summary>
		private WrinkleNode<TItem> _next;
	}

	public class WrinkleNode<TItem> : IIntrusiveListNode<WrinkleNode<TItem>>
	{
		public TItem Item { get; set; }

		public WrinkleNode<TItem> NextNode { get; set; }
		public WrinkleNode<TItem> PrevNode { get; set; }
	}
}
