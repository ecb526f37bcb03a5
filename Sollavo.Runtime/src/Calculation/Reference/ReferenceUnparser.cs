/*
 * Formats references as formula text. A simple reference prints its id segment value. Every other
 * kind goes to one process-wide extender set through RegisterReferenceUnparserExtender. Until an
 * extender is registered, non-simple references throw ArgumentOutOfRangeException.
 */
using System;
using Sollavo.Core.Diagnostics;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Calculation.Reference
{
	public static class ReferenceUnparser
	{
		private static readonly ILog Log = LogFactory.Create(Core.Diagnostics.LogTypes.Formula);

		/// <summary>
		/// Shared by all callers, and each registration replaces the one before it.
		/// </summary>
		private static IReferenceUnparserExtender _extender;

		public static string UnparseReference(INavigableByUniformId context, IReference reference, IUnparseContextAdjuster contextAdjuster = null)
		{
			switch (reference.ReferenceType)
			{
				case ReferenceType.Simple:
					return UnparseSimpleRef(reference);
				default:
					if (_extender == null)
					{
						throw new ArgumentOutOfRangeException();
					}
					return _extender.UnparseReference(context, reference, contextAdjuster);
			}
		}

		private static string UnparseSimpleRef(IReference reference)
		{
			return reference.ReferenceUniformId.Segment.Value.ToString();
		}

		public static void RegisterReferenceUnparserExtender<T>(T extender) where T : IReferenceUnparserExtender
		{
			// A null extender is ignored, and any current registration stays in place.
			if (extender == null)
			{
				return;
			}
			if (_extender != null)
			{
				// Replacing an extender is allowed but logged as a warning, since all later
				// unparsing switches to the new one.
				Log.Warn(string.Format("Registered a new UnParserExtender {0} when one was already registered {1}", extender.Name, _extender.Name));
			}
			else
			{
				Log.Info(string.Format("Registered a new UnParserExtender {0}", extender.Name));
			}
			_extender = extender;
		}
	}
}
