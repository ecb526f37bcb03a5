/*
 * Hands out a shared read-only instance through Read. Every access to Write builds a new object
 * from the factory, lets the subclass initialize it, stores it in Inner and returns it. Callers
 * should therefore keep the result of one Write instead of reading Write again.
 */
using System;

namespace Sollavo.Runtime.UI.ViewModel
{
	public abstract class TrampolineBase<T>
	{
		public class TrampolineBaseInner
		{
			private readonly TrampolineBase<T> _wrapper;
			public TrampolineBaseInner(TrampolineBase<T> wrapper)
			{
				this._wrapper = wrapper;
			}

			protected T Read => this._wrapper.Read;

			protected T Write => this._wrapper.Write;
		}

		private readonly Func<T> _factory;
		private readonly T _readOnlyImp;

		protected abstract void InitializeObject(T inner);

		internal TrampolineBase(Func<T> factory, T readOnlyImp)
		{
			this._factory = factory;
			this._readOnlyImp = readOnlyImp;
		}

		protected T Inner { get; set; }

		public T Read => this._readOnlyImp;

		public T Write
		{
			get
			{
				var newObj = this._factory();
				this.InitializeObject(newObj);
				this.Inner = newObj;
				return this.Inner;
			}
		}
	}
}
