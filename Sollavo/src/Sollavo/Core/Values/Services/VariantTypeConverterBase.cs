/*
 * Gives a visitor over variants whose typed cases all return null unless a subclass overrides
 * them, so an unhandled type yields null. Visit with a Variant passes this visitor to the
 * variant's Accept so the variant can pick the matching typed case.
 */
using System;
using System.Collections.Generic;
using System.Numerics;

namespace Sollavo.Core.Values.Services
{
	/// <summary>
	/// Base visitor where every case returns null, so subclasses override only the types they
	/// convert.
	/// </summary>
	public abstract class VariantTypeConverterBase<TContext, TResult> : IVariantVisitor<TContext, TResult > where TResult: class
	{
		/// <summary>
		/// Special codes such as Empty, Unset and FailedMatch share this one case, so an override
		/// must switch on the code to tell them apart.
		/// </summary>
		public virtual TResult VisitSpecial(TContext context, VariantTypeCode value)
			=> (TResult)null;

		public virtual TResult Visit(TContext context, double value)
			=> (TResult)null;

		public virtual TResult Visit(TContext context, int value)
			=> (TResult)null;

		public virtual TResult Visit(TContext context, string value)
			=> (TResult)null;

		public virtual TResult Visit(TContext context, bool value)
			=> (TResult)null;

		public virtual TResult Visit(TContext context, Guid value)
			=> (TResult)null;

		public virtual TResult Visit(TContext context, DateTime value)
			=> (TResult)null;

		public virtual TResult Visit(TContext context, byte[] value)
			=> (TResult)null;

		public virtual TResult Visit(TContext context, decimal value)
			=> (TResult)null;

		public virtual TResult Visit(TContext context, EnhancedValue value)
			=> (TResult)null;

		public virtual TResult Visit(TContext context, AppDefinedValue value)
			=> (TResult)null;

		public virtual TResult Visit(TContext context, IEnumerable<Variant> value)
			=> (TResult)null;

		/// <summary>
		/// This is not virtual, so subclasses cannot change the dispatch.
		/// </summary>
		public TResult Visit(TContext context, Variant value)
		{
			return value.Accept(context, this);
		}

		/// <summary>
		/// Subclasses can call this from inside an override to convert nested variants through the
		/// same dispatch.
		/// </summary>
		protected TResult ConvertVariant(TContext context, Variant value)
		{
			return Visit(context, value);
		}
	}
}
