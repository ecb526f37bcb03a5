using System;
using System.Collections;
using System.Collections.Generic;

namespace Sollavo.Core.Collections
{
	/// <summary>
	/// An immutable stack: Push and Pop return new stacks and leave this one as it was, so a
	/// stack can be shared between states. Enumeration runs from the top down.
	/// </summary>
	public sealed class PersistentStack<T> : IEnumerable<T>
	{
		public static readonly PersistentStack<T> Empty = new PersistentStack<T>();

		private readonly T _head;
		private readonly PersistentStack<T> _tail;

		private PersistentStack()
		{
			Count = 0;
		}

		public PersistentStack(T value)
			: this(value, Empty)
		{
		}

		private PersistentStack(T head, PersistentStack<T> tail)
		{
			_head = head;
			_tail = tail;
			Count = tail.Count + 1;
		}

		public int Count { get; }

		public bool IsEmpty => Count == 0;

		public bool NotEmpty => Count != 0;

		public PersistentStack<T> Push(T value)
		{
			return new PersistentStack<T>(value, this);
		}

		public T Peek()
		{
			if (IsEmpty)
				throw new InvalidOperationException("The stack is empty.");
			return _head;
		}

		/// <summary>
		/// The top item, as Peek.
		/// </summary>
		public T Value => Peek();

		/// <summary>
		/// The items in the order they were pushed (first in first), the reverse of enumeration.
		/// </summary>
		public T[] ToFifoArray()
		{
			var items = new T[Count];
			var i = Count;
			foreach (var item in this)
				items[--i] = item;
			return items;
		}

		/// <summary>
		/// The stack without its top item.
		/// </summary>
		public PersistentStack<T> Pop()
		{
			if (IsEmpty)
				throw new InvalidOperationException("The stack is empty.");
			return _tail;
		}

		public IEnumerator<T> GetEnumerator()
		{
			for (var stack = this; stack.NotEmpty; stack = stack._tail)
				yield return stack._head;
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
