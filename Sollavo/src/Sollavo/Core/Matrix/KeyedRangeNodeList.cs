using System.Collections.Generic;

namespace Sollavo.Core.Matrix
{
	/// <summary>
	/// A set of cells kept per column (the key) as sorted runs of rows, so long runs of cells
	/// with the same value cost one entry.
	/// </summary>
	public class KeyedRangeNodeList
	{
		/// <summary>
		/// The rows of one column, as sorted, disjoint runs that do not touch.
		/// </summary>
		public class Node
		{
			private readonly List<int> _starts = new List<int>();
			private readonly List<int> _ends = new List<int>();

			public bool IsEmpty => _starts.Count == 0;

			/// <summary>
			/// The index of the last run that starts at or before value, or -1.
			/// </summary>
			private int FindRun(int value)
			{
				int low = 0, high = _starts.Count - 1, found = -1;
				while (low <= high)
				{
					var mid = (low + high) / 2;
					if (_starts[mid] <= value)
					{
						found = mid;
						low = mid + 1;
					}
					else
						high = mid - 1;
				}
				return found;
			}

			public bool Contains(int value)
			{
				var run = FindRun(value);
				return run >= 0 && value <= _ends[run];
			}

			public void Add(int value)
			{
				var run = FindRun(value);
				if (run >= 0 && value <= _ends[run])
					return;

				var joinsBefore = run >= 0 && _ends[run] == value - 1;
				var joinsAfter = run + 1 < _starts.Count && _starts[run + 1] == value + 1;

				if (joinsBefore && joinsAfter)
				{
					_ends[run] = _ends[run + 1];
					_starts.RemoveAt(run + 1);
					_ends.RemoveAt(run + 1);
				}
				else if (joinsBefore)
					_ends[run] = value;
				else if (joinsAfter)
					_starts[run + 1] = value;
				else
				{
					_starts.Insert(run + 1, value);
					_ends.Insert(run + 1, value);
				}
			}

			public void Remove(int value)
			{
				var run = FindRun(value);
				if (run < 0 || value > _ends[run])
					return;

				var start = _starts[run];
				var end = _ends[run];
				if (start == end)
				{
					_starts.RemoveAt(run);
					_ends.RemoveAt(run);
				}
				else if (value == start)
					_starts[run] = value + 1;
				else if (value == end)
					_ends[run] = value - 1;
				else
				{
					_ends[run] = value - 1;
					_starts.Insert(run + 1, value + 1);
					_ends.Insert(run + 1, end);
				}
			}
		}

		private readonly Dictionary<int, Node> _nodes = new Dictionary<int, Node>();

		/// <summary>
		/// The node for a key, or null when nothing was added under it.
		/// </summary>
		public Node GetNode(int key)
		{
			Node node;
			return _nodes.TryGetValue(key, out node) ? node : null;
		}

		public void Add(int key, int value)
		{
			Node node;
			if (!_nodes.TryGetValue(key, out node))
			{
				node = new Node();
				_nodes.Add(key, node);
			}
			node.Add(value);
		}

		public void Clear()
		{
			_nodes.Clear();
		}

		/// <summary>
		/// Adds a cell, keyed by its column, making the list first when there is none yet.
		/// </summary>
		public static void Add(ref KeyedRangeNodeList list, MatrixPos pos)
		{
			if (list == null)
				list = new KeyedRangeNodeList();
			list.Add(pos.Column, pos.Row);
		}
	}
}
