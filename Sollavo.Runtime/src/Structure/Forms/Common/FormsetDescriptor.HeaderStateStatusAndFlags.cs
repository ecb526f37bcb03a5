/*
 * Exposes a formset's header state, status and flags as typed properties backed by Bag: string and
 * date reads go through GetString and GetDate, nullable flags read as false when unset, and each
 * setter writes straight to Bag.
 */
using System;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Core.Identity;
using Sollavo.Core.Storage;

namespace Sollavo.Runtime.Structure.Forms.Common
{
	public partial class FormsetDescriptor :
		DynamicDescriptorBase<FormsetId>, IFormsetDescriptor
	{
		public string State
		{
			get => GetString(Bag.ReturnHeader_State);
			set => Bag.ReturnHeader_State = value;
		}

		public string Status
		{
			get => GetString(Bag.ReturnHeader_Status);
			set => Bag.ReturnHeader_Status = value;
		}

		public string FilingStatus
		{
			get => GetString(Bag.ReturnHeader_FilingStatus);
			set => Bag.ReturnHeader_FilingStatus = value;
		}

		public bool CheckMark
		{
			// A null Bag flag reads as false, so callers cannot tell an unset flag from one
			// explicitly set to false.
			get => Bag.ReturnHeader_CheckMark ?? false;
			set => Bag.ReturnHeader_CheckMark = value;
		}

		public bool Over65
		{
			get => Bag.ReturnHeader_Over65 ?? false;
			set => Bag.ReturnHeader_Over65 = value;
		}

		public bool WasRolledOver
		{
			get => Bag.ReturnHeader_WasRolledOver ?? false;
			set => Bag.ReturnHeader_WasRolledOver = value;
		}

		public DateTime Created
		{
			get => GetDate(Bag.ReturnHeader_Created);
			set => Bag.ReturnHeader_Created = value;
		}
	}
}
