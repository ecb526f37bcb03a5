using System.Collections.Generic;

namespace SOLLAVO.Core.My
{
		/// <summary>
		/// This is a separate type from SOLLAVO.Core.BusinessObjects.Custom.MessageResultTypes, even
		/// with identical members. Converting between the two needs a cast.
		/// </summary>
		public enum MessageResultTypes
		{
			Ok = 0,
			Warning = 1,
			Error = 2,
			Confirmation = 3,
		}

		/// <summary>
		/// Implicit numbering starting at 0, so only append new actions to keep existing numeric
		/// values.
		/// </summary>
		public enum UIActions
		{
			AddingRelation,
			RemoveRelation,
			GetForDetails,
			GetForEdit,
			Creating,
			Updating,
			Deleting,
			Getting,
			List,
			Count,
		}
}
