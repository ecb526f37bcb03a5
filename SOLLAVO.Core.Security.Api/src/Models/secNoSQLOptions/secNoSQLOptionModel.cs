/*
 * Converts a named option between the API model and its business object. Name is marked required,
 * and its text is trimmed and stripped of tabs both when loading and when building the outgoing
 * object.
 */
using SOLLAVO.Core.Common.Entities.Metadata;

using System;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Security.Api.Models.secNoSQLOptions
{
	public class secNoSQLOptionModel : SOLLAVO.Core.Api.Models.ModelBase
	{
		public secNoSQLOptionModel(SOLLAVO.Core.Security.BusinessObjects.secNoSQLOption resultObj)
		{
			Bind(resultObj);
		}

		public secNoSQLOptionModel()
		{
		}
		/// <summary>
		/// Null or empty text clears GuidNoSQLOption; Guid.Parse throws on malformed text. A null
		/// GuidNoSQLOption reads back as "".
		/// </summary>
		public override string Id { get { return GuidNoSQLOption.ToString(); } set { GuidNoSQLOption = string.IsNullOrEmpty(value) ? null : Guid.Parse(value); } }

		/// <summary>
		/// Display text is Name, or empty when Name is null.
		/// </summary>
		public override string ToString()
		{
			if (Name is string)
				return Name.ToString();
			return "";
		}

		[SystemProperty]
		public Guid? GuidNoSQLOption { get; set; }
        [Required]
		public string Name { get; set; }
		public string NameKey { get; set; }

		public void Bind(secNoSQLOptionModel model)
		{
			GuidNoSQLOption = model.GuidNoSQLOption;
			Name = model.Name;
			NameKey = model.NameKey;
		}

		public SOLLAVO.Core.Security.BusinessObjects.secNoSQLOption GetBusinessObject()
		{
			var result = new SOLLAVO.Core.Security.BusinessObjects.secNoSQLOption();
			
					if(GuidNoSQLOption is Guid) result.GuidNoSQLOption = GuidNoSQLOption.Value; 
			// Trim happens before tab removal, so ' a\tb ' becomes 'ab'; a null Name or NameKey
			// leaves the result's value unset.
			if(Name is string) result.Name = Name.Trim().Replace("\t", string.Empty);
			if(NameKey is string) result.NameKey = NameKey.Trim().Replace("\t", string.Empty);
			return result;
		}

		public void Bind(SOLLAVO.Core.Security.BusinessObjects.secNoSQLOption businessObject)
		{
			BusinessObjectObject = businessObject;
			
					GuidNoSQLOption = businessObject.GuidNoSQLOption;
			// Name is always overwritten here, and a null source Name becomes an empty string.
			// NameKey changes only when the source value is non-null.
			Name = (businessObject.Name is string ? businessObject.Name.Trim().Replace("\t", string.Empty) : "");
			if(!(businessObject.NameKey is null)) NameKey = businessObject.NameKey;
		}
	}
}
