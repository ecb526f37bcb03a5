/*
 * Holds the tax-specific catalogue values of a form descriptor on top of the generic descriptor,
 * as settable properties with no checks or defaults beyond the type defaults. Equality and hashing
 * use the base descriptor's fields plus a fixed subset of these properties, and only objects of
 * the exact same runtime type can be equal. The string form gives a readable summary for
 * identification.
 */
using System;
using System.Collections.Generic;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Common;

namespace Sollavo.Taxes.Structure.Forms.Masters
{
    /// <summary>
    /// Tax-specific form catalogue data. TDescriptor is the concrete descriptor type.
    /// </summary>
    public class TaxFormDescriptorBase<TDescriptor> : FormDescriptorBase<TDescriptor>, IEquatable<TaxFormDescriptorBase<TDescriptor>>
        where TDescriptor: FormDescriptorBase<TDescriptor>
    {
        /// <summary>
        /// Of the properties below, only IsSignature, Agency, EntityType, Period and IsAddable take
        /// part in Equals and GetHashCode, so changing any other one never changes whether two
        /// descriptors are equal.
        /// </summary>
        public bool IsSignature { get; set; }
        public FormAgency Agency { get; set; }
        public FormEntityType EntityType { get; set; }
        public FormRecordType FormRecordType { get; set; }
        public int Period { get; set; }
        public double DisplayOrder { get; set; }
        public double PrintOrder { get; set; }

        public int PrintFilingCopy
        {
            get;
            set;
        }

        public int PrintPrepCopy
        {
            get;
            set;
        }

        public int PrintCustCopy
        {
            get;
            set;
        }

        public int FormWorksheetsCount
        {
            get;
            set;
        }

        public int FormStatementsCount
        {
            get;
            set;
        }

        public int FormPagesCount
        {
            get;
            set;
        }

        public int FormDetailsCount
        {
            get;
            set;
        }

        public int FormIsClientDoc
        {
            get;
            set;
        }

        public bool IsAddable { get; set; }

        public int InstructionVersion { get; set; }

        public int HasInstruction { get; set; }

        public int PrintDuplexCopy
        {
            get;
            set;
        }

        /// <summary>
        /// There is no initializer, so this is null until a caller sets it.
        /// </summary>
        public IEnumerable<string> FormChildOfs { get; set; }

        public int Approved
        {
            get;
            set;
        }

        public bool IsMainForm
        {
            get;
            set;
        }

        /// <summary>
        /// Only an object whose runtime type matches this instance's runtime type can be equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Requiring the exact runtime type keeps the comparison symmetric: an instance of a
            // derived descriptor never equals a plain instance, even when every field matches.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            // The cast cannot fail here, because the runtime types were just shown to match.
            return Equals((TaxFormDescriptorBase<TDescriptor>)obj);
        }

        /// <summary>
        /// This overload has no runtime type check of its own. It relies on the base comparison and
        /// then the five tax fields, and it stops at the first mismatch.
        /// </summary>
        public bool Equals(TaxFormDescriptorBase<TDescriptor> obj)
        {
            // If parameter is null, return false.
            if ((object)obj == null)
            {
                return false;
            }

            // Optimization for a common success case.
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Return true if the base fields and these fields match.
            return
                base.Equals(obj) &&
                Equals(obj.IsSignature, IsSignature) &&
                Equals(obj.Agency, Agency) &&
                Equals(obj.EntityType, EntityType) &&
                Equals(obj.Period, Period) &&
                Equals(obj.IsAddable, IsAddable);
        }

        /// <summary>
        /// Also mixes in the base hash, as Equals compares the base fields too.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash XORs the same fields that Equals compares, so equal objects hash alike.
            // Booleans hash to 1 or 0, so IsSignature and IsAddable both true give 1 ^ 1 = 0, the
            // same as both false. Such hashes collide, and Equals then tells the objects apart.
            return base.GetHashCode() ^
                   IsSignature.GetHashCode() ^
                   EqualityComparer<FormAgency>.Default.GetHashCode(Agency) ^
                   EqualityComparer<FormEntityType>.Default.GetHashCode(EntityType) ^
                   Period.GetHashCode() ^
                   IsAddable.GetHashCode();
        }

        public override string ToString()
        {
            // The summary lists the base identity fields and three tax fields, and leaves out the
            // print, order and count values.
            return string.Format("TaxFormDescriptorBase (Mastername: '{0}', Name: '{1}' Description: '{2}' Availability: '{3}' Agency: '{4}' EntityType: '{5}' Period: '{6}')",
                Mastername,
                Name,
                Description,
                Availability,
                Agency,
                EntityType,
                Period);
        }
    }
}
