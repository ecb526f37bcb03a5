/*
 * Exposes six return-header text values of the formset descriptor as read/write string properties,
 * each stored in its own ReturnHeader_ field on Bag. Every getter passes the stored field through
 * GetString, while every setter assigns the given value straight to Bag.
 */
using Sollavo.Core.Storage;

namespace Sollavo.Runtime.Structure.Forms.Common
{
	public partial class FormsetDescriptor : DynamicDescriptorBase<Sollavo.Runtime.Structure.Forms.Client.FormsetId>, IFormsetDescriptor
	{
		/// <summary>
		/// The getter and setter share one Bag field, so renaming that field means changing both
		/// accessors.
		/// </summary>
		public string CustomField8 {
		    get {
		        return GetString(Bag.ReturnHeader_CustomField8);
		    }

		    set {
		        Bag.ReturnHeader_CustomField8 = value;
		    }
		}

		public string CustomField9 {
		    get {
		        return GetString(Bag.ReturnHeader_CustomField9);
		    }

		    set {
		        Bag.ReturnHeader_CustomField9 = value;
		    }
		}

		public string Email {
		    get {
		        return GetString(Bag.ReturnHeader_Email);
		    }

		    set {
		        Bag.ReturnHeader_Email = value;
		    }
		}

		public string FirstName {
		    get {
		        return GetString(Bag.ReturnHeader_FirstName);
		    }

		    set {
		        Bag.ReturnHeader_FirstName = value;
		    }
		}

		public string LastName {
		    get {
		        return GetString(Bag.ReturnHeader_LastName);
		    }

		    set {
		        Bag.ReturnHeader_LastName = value;
		    }
		}

		/// <summary>
		/// Partner is handled exactly like the fields above, with no extra checks on the value.
		/// </summary>
		public string Partner {
		    get {
		        return GetString(Bag.ReturnHeader_Partner);
		    }

		    set {
		        Bag.ReturnHeader_Partner = value;
		    }
		}
	}
}
