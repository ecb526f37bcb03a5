/*
 * Defines an axis, the kind of a segment in a uniform id, and keeps a process-wide table of axes
 * indexed by id. Each concrete axis converts its values to and from strings, Variants and binary
 * streams, and hashes them. The base supplies equality by id, the canonical Name[Key=value] form
 * and lookup by id or name. Constructing an axis registers it, so each id from 0 to 30 can be held
 * by at most one instance.
 */
namespace Sollavo.Runtime.UniformIds
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text;

    using Sollavo.Core.Values;

    [DebuggerDisplay("UniformIdAxis = {AxisName}")]
    public abstract class UniformIdAxis : IEquatable<UniformIdAxis>
    {
        private static readonly UniformIdAxis[] RegisteredAxis = new UniformIdAxis[31];

        public const int InvalidAxisId = 0;
        public const int SimpleRootId = 1;
        public const int SimpleContainerId = 2;
        public const int SimpleDataId = 3;
        public const int ArgumentId = 4;
        public const int RelativeId = 8;

        private const int MaxAxisId = 30;

        public abstract bool IsRelative { get; }

        public int AxisId { get; private set; }
        public string AxisName { get; private set; }
        public string KeyName { get; private set; }

        public abstract object FromVariant(Variant value);
        public abstract int GetValueHashCode(object value);

        public abstract object ReadValue(BinaryReader reader);
        public bool Equals(UniformIdAxis other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Equality rests on AxisId alone, and registration keeps any two registered instances
            // from sharing an id.
            return other.AxisId == this.AxisId;
        }

        public int CompareTo(UniformIdAxis other)
        {
            // Orders by id; other must not be null.
            return this.AxisId.CompareTo(other.AxisId);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != typeof(UniformIdAxis))
            {
                return false;
            }

            return this.Equals((UniformIdAxis)obj);
        }

        public static UniformIdAxis FindById(int id)
        {
            // Ids outside 0 to 30 throw, and an unused slot in range returns null.
            if ((id < 0) || (id > MaxAxisId))
            {
                throw new ArgumentOutOfRangeException("id");
            }

            return RegisteredAxis[id];
        }

        public static UniformIdAxis FindByName(string name)
        {
            // Linear scan that ignores case and returns the first registered axis with that name,
            // or null if none has it.
            for (var i = 0; i < RegisteredAxis.Length; i++)
            {
                if ((RegisteredAxis[i] != null) && RegisteredAxis[i].AxisName.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    return RegisteredAxis[i];
                }
            }
            return null;
        }

        protected UniformIdAxis(int id, string axisName, string keyName)
        {
            // Only the upper bound is checked here. A negative id builds an axis that is never
            // registered, so FindById and FindByName cannot return it.
            if (id > MaxAxisId)
            {
                throw new ArgumentOutOfRangeException("id");
            }
            this.AxisId = id;
            this.AxisName = axisName;
            this.KeyName = keyName;

            if (id >= 0)
            {
                if (RegisteredAxis[id] != null)
                {
                    throw new ArgumentOutOfRangeException("id", "Axis already registered");
                }
                RegisteredAxis[id] = this;
            }
        }

        public override int GetHashCode()
        {
            // Mixes the id with the FNV-1a offset basis and prime. A uint meeting an int makes the
            // arithmetic run in long, and the cast keeps the low 32 bits.
            return (int)((2166136261 ^ this.AxisId) * 16777619);
        }

        public virtual bool Matches(object thisAxisValue, IUniformIdSegment otherSegment, ref bool shortCircuit)
        {
            // The base match needs the same axis id and a value equal by Equals, and it leaves
            // shortCircuit untouched. thisAxisValue must be non-null.
            return (otherSegment.Axis.AxisId == this.AxisId) && thisAxisValue.Equals(otherSegment.Value);
        }

        public virtual void ToCanonicalString(object segmentValue, StringBuilder dest)
        {
            // For the Data axis with value Orders this writes Data[Name=Orders], the form
            // UniformId.ParseSegmentFromCanconicalId reads back.
            dest.Append(this.AxisName);
            dest.Append('[');
            dest.Append(this.KeyName);
            dest.Append('=');
            this.ValueString(segmentValue, dest);
            dest.Append(']');
        }

        public string ValueString(object value)
        {
            var dest = new StringBuilder();
            this.ValueString(value, dest);
            return dest.ToString();
        }

        protected abstract void ValueString(object value, StringBuilder dest);

        public abstract object FromString(string svalue);

        public static bool operator ==(UniformIdAxis left, UniformIdAxis right)
        {
            // Goes through object.Equals, so two nulls are equal and a single null is unequal
            // without calling an instance method.
            return Equals(left, right);
        }

        public static bool operator !=(UniformIdAxis left, UniformIdAxis right)
        {
            return !Equals(left, right);
        }

        public abstract Variant ToVariant(object value);

        public abstract void WriteValue(BinaryWriter writer, object value);
    }
}
