using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Sollavo.Core.Diagnostics
{
    /// <summary>
    /// Used for specifying where the report results should go.
    /// </summary>
    public class MeasureReportTarget : IEquatable<MeasureReportTarget>
    {
        private readonly Action<string, Stopwatch> _reportAction;

        /// <summary>
        /// Checks for equality only based on <see cref="Name"/>
        /// </summary>
        public bool Equals(MeasureReportTarget other)
        {
            // Equality uses only Name, ignoring case, so "Console" and "console" are the same
            // target whatever their actions.
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            return other.Name.Equals(Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Without an action, Report does nothing.
        /// </summary>
        public MeasureReportTarget(string name)
            : this(name, null)
        {
            Name = name;
        }

        public MeasureReportTarget(string name, Action<string, Stopwatch> reportAction)
        {
            _reportAction = reportAction;
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Perform report action.
        /// </summary>
        /// <param name="context">The user provided content describing what was reported</param>
        /// <param name="stopwatch">Stopwatch containing elapsed time.</param>
        public virtual void Report(string context, Stopwatch stopwatch)
        {
            // A target built without an action is a silent no-op. Subclasses can override Report
            // to do their own work.
            if (_reportAction == null)
                return;
            _reportAction(context, stopwatch);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Any MeasureReportTarget, including a subclass instance, is compared by Name
            // through this overload.
            if (!(obj is MeasureReportTarget)) return false;
            return Equals((MeasureReportTarget) obj);
        }

        public override int GetHashCode()
        {
            // A null Name hashes to 0.
            return Name == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(Name);
        }

        /// <summary>
        /// Can checks for == equality.
        /// </summary>
        public static bool operator ==(MeasureReportTarget left, MeasureReportTarget right)
        {
            // The static object.Equals handles nulls first, so two nulls are equal and one null is
            // unequal.
            return Equals(left, right);
        }

        /// <summary>
        /// Can check for != equality.
        /// </summary>
        public static bool operator !=(MeasureReportTarget left, MeasureReportTarget right)
        {
            return !Equals(left, right);
        }
    }
}
