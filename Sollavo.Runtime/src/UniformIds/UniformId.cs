/*
 * Builds general immutable ids from a parent and one segment, and supplies the shared axis
 * instances. It can also rebuild an id from a Variant holding a list of axis-tagged values, or
 * from a canonical string of slash-separated segments. Segments are always copied into
 * PortableIdSegment, and parsing yields a PortableId chain, so parsed and constructed ids compare
 * through the same extension helpers.
 */
namespace Sollavo.Runtime.UniformIds
{
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    using Sollavo.Core;
    using Sollavo.Core.Values;


    /// <summary>
    /// A general purpose immutable UniformId.
    /// Equivalent to PortableId; should always be used in preference.
    /// </summary>
    [SollavoImmutable]
    public class UniformId : IUniformId
    {
        public static readonly IComparer<IUniformId> FastComparer = new FastUniformIdComparer();

        /// <summary>
        /// Creating these axes registers them in UniformIdAxis's table by id. FindById and
        /// FindByName therefore see them only after UniformId's static fields have been
        /// initialized, and reusing any of these ids for another axis throws.
        /// </summary>
        public static readonly UniformIdAxis RelativeUniformIdAxis = new UniformIdAxisNull(UniformIdAxis.RelativeId, "Relative");
        public static readonly UniformIdAxis SimpleRootUniformIdAxis = new UniformIdAxisNull(UniformIdAxis.SimpleRootId, "Root");
        public static readonly UniformIdAxis SimpleDataUniformIdAxis = new UniformIdAxisString(UniformIdAxis.SimpleDataId, "Data", "Name");
        public static readonly UniformIdAxis SimpleContainerUniformIdAxis = new UniformIdAxisString(UniformIdAxis.SimpleContainerId, "Container", "Name");
        public static readonly UniformIdAxis ArgumentUniformIdAxis = new UniformIdAxisString(UniformIdAxis.ArgumentId, "Argument", "Name");

        private readonly IUniformId _parent;
        private readonly IUniformIdSegment _segment;

        public UniformId(IUniformId parent, UniformIdAxis axis, object obj)
        {
            this._parent = parent;
            this._segment = new PortableIdSegment(axis, obj);
        }

        public UniformId(IUniformId parent, IUniformIdSegment segment)
        {
            this._parent = parent;
            this._segment = new PortableIdSegment(segment);
        }

        public IUniformId Parent
        {
            get { return this._parent; }
        }

        public IUniformIdSegment Segment
        {
            get { return this._segment; }
        }

        public IUniformId CreateChildId(IUniformIdSegment segment)
        {
            return new UniformId(this, segment);
        }

        public bool Equals(IUniformId other) => this.IsEqualTo(other);

        public int CompareTo(IUniformId other) => UniformIdExtensions.CompareTo(this, other);

        public static IUniformId CreateArgumentUniformId(string argumentName)
        {
            return new UniformId(null, ArgumentUniformIdAxis, argumentName);
        }

        public static IUniformId FromVariant(Variant value)
        {
            // Expects a sequence of Variants, root segment first, each wrapping an EnhancedValue
            // whose ExtraData is the axis id and whose Value is converted by that axis. Each new
            // id takes the previous one as its parent, and an empty sequence returns null.
            var segments = value.ActualValue<IEnumerable<Variant>>();
            IUniformId invocationArgumentUniqueId = null;
            foreach (var segment in segments)
            {
                var segmentValue = segment.ActualValue<EnhancedValue>();
                var axis = UniformIdAxis.FindById(segmentValue.ExtraData.ActualValue<int>());
                invocationArgumentUniqueId = new UniformId(invocationArgumentUniqueId, axis, axis.FromVariant(segmentValue.Value));
            }
            return invocationArgumentUniqueId;
        }

        /// <summary>
        /// Matches either Axis[Segment], where the bracket part may contain anything, or a bare
        /// axis name; the bracketed alternative is tried first.
        /// </summary>
        private static readonly Regex SegmentParse = new Regex(@"(^(?<Axis>.+)\[(?<Segment>.+)\]$)|(^(?<Axis>.+)$)", RegexOptions.Compiled, Constants.RegexTimeout);

        public override int GetHashCode() => UniformIdExtensions.GetHashCode(this);

        public override string ToString() => this.ToCanonicalString();

        public static IUniformId FromCanonicalString(string line)
        {
            List<string> strs = new List<string>();

            // split line by '/' but encapsulated strings should not be split
            string pendingSegment = "";
            // Slashes inside brackets must survive the split. For Root/Data[Name=a/b]/X the pieces
            // are Root, Data[Name=a, b] and X. The second piece opens a bracket without closing
            // it, so it is held with a slash appended and joined to b], giving Root,
            // Data[Name=a/b] and X.
            foreach (string seg in line.Split(new[] { '/' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                pendingSegment = pendingSegment + seg;
                if (pendingSegment.EndsWith("]") || !pendingSegment.Contains("["))
                {
                    strs.Add(pendingSegment);
                    pendingSegment = "";
                }
                else
                    pendingSegment += "/";
            }

            // An empty or slash-only line leaves the list empty, so this index throws.
            IUniformIdSegment segment = ParseSegmentFromCanconicalId(strs[0]);
            PortableId currentId = new PortableId(null, segment);

            for (int i = 1; i < strs.Count; i++)
            {
                IUniformIdSegment nextSegment = ParseSegmentFromCanconicalId(strs[i]);
                currentId = new PortableId(currentId, nextSegment);
            }

            return currentId;
        }

        private static IUniformIdSegment ParseSegmentFromCanconicalId(string s)
        {
            // For Data[Name=Orders] the axis name is Data and the segment text is Name=Orders.
            // That text is split on the first '=', the key is ignored, and Orders goes through the
            // axis's FromString. A bare name such as Root, or a bracket part without '=', leaves
            // the value null.
            Match m = SegmentParse.Match(s);

            UniformIdAxis axis = UniformIdAxis.FindByName(m.Groups["Axis"].Value);
            object o = null;
            string sv = m.Groups["Segment"]?.Value;
            if (!string.IsNullOrEmpty(sv))
            {
                string[] sv2 = sv.Split(new[] { '=' }, 2);
                if (sv2.Length > 1)
                {
                    o = axis.FromString(sv2[1]);
                }
            }

            return new PortableIdSegment(axis, o);
        }
    }
}
