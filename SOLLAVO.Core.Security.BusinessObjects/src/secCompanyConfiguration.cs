/*
 * Holds one company's setting for one reusable catalog entry as a dbo.secCompanyConfigurations
 * row, and its Key joins the company and catalog ids. The value can be kept as a string, an int or
 * a bool, and ToString shows only the string form. Setting secCompany or secReusableCatalog copies
 * its id into the matching key. Setting an id that differs from a loaded navigation swaps in a
 * stub that carries just that id.
 */
using Newtonsoft.Json;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Dynamic;
using System.Linq;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace SOLLAVO.Core.Security.BusinessObjects
{
	/// <summary>
	/// PropertyKeyName names only GuidReusableCatalog, while CompanyPropertyName marks GuidCompany
	/// as the company column; both navigations are listed as RequiredProperties.
	/// </summary>
	[Serializable]
	[EntityInfoAttribute(PropertyKeyName = "GuidReusableCatalog", PropertyDefaultText = "ValueString", RequiredProperties = "secReusableCatalog,secCompany", CompanyPropertyName = "GuidCompany", CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
	[Table("secCompanyConfigurations", Schema = "dbo")]
	[DynamicLinqType]
	[JsonObject(IsReference = true)]
	[DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public class secCompanyConfiguration: ITrackable, IMyEntity
	{
		/// <summary>
		/// With a null catalog id the value string is ignored as well. This overload chains to
		/// the parameterless one, which creates ModifiedProperties.
		/// </summary>
		public secCompanyConfiguration(Guid? guidReusableCatalog, string valueString) : this()
			{
				if (guidReusableCatalog.HasValue)
				{
					GuidReusableCatalog = guidReusableCatalog.Value;
					ValueString = valueString;
				}
			}

		/// <summary>
		/// The getter gives "companyGuid|catalogGuid", and the setter accepts that form and sets
		/// both ids. A single Guid sets GuidReusableCatalog only.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		public string Key
		{
			get
			{
				var _key = new StringBuilder();
				_key = _key.Append(GuidCompany.ToString());
				_key = _key.Append("|");
				_key = _key.Append(GuidReusableCatalog.ToString());
				return _key.ToString();
			}

			set
			{
				// With exactly two parts both ids are set; any other count, such as three parts,
				// falls to the single-Guid branch, where Guid.Parse throws FormatException. Both
				// ids are set through their properties, so a loaded navigation with a different id
				// becomes a stub.
				var _parts = value.Split('|');
				if (_parts.Length == 2)
				{
					GuidCompany = Guid.Parse(_parts[0]);
					GuidReusableCatalog = Guid.Parse(_parts[1]);
				}
				else
				{
					GuidReusableCatalog = Guid.Parse(value);
				}
			}
		}

		/// <summary>
		/// Seconds since the Unix epoch for UpdatedDate, or null when unset. The subtraction
		/// ignores Kind, so the value is counted as UTC.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		public double? _UpdatedDateTS
		{
			get
			{
				if (UpdatedDate.HasValue)
				{
					return (UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
				}
				else
				{
					return null;
				}
			}
		}

		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		public double? _CreatedDateTS
		{
			get
			{
				if (CreatedDate.HasValue)
				{
					return (CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
				}
				else
				{
					return null;
				}
			}
		}

		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		public UserInfo CreatedByUser { get; set; }

		/// <summary>
		/// Never returns null, and an entry holding only ValueInt or ValueBoolean displays as the
		/// empty string.
		/// </summary>
		public override string ToString()
		{
			if (ValueString != null)
				return ValueString.ToString();
			else
				return string.Empty;
		}

		public static readonly string EntityName = "secCompanyConfiguration";
		/// <summary>
		/// No instance property is named EntitySetName here, so the static field needs no
		/// underscore.
		/// </summary>
		public static readonly string EntitySetName = "secCompanyConfigurations";
		public struct PropertyNames
		{
			public static readonly string GuidCompany = "GuidCompany";
			public static readonly string GuidReusableCatalog = "GuidReusableCatalog";
			public static readonly string ValueString = "ValueString";
			public static readonly string ValueInt = "ValueInt";
			public static readonly string ValueBoolean = "ValueBoolean";
			public static readonly string Bytes = "Bytes";
			public static readonly string CreatedDate = "CreatedDate";
			public static readonly string UpdatedDate = "UpdatedDate";
			public static readonly string secReusableCatalog = "secReusableCatalog";
			public static readonly string secCompany = "secCompany";
		}

		/// <summary>
		/// There are no child collections to create. Only ModifiedProperties is built, and both
		/// navigations start null.
		/// </summary>
		public secCompanyConfiguration()
		{
			ModifiedProperties = new List<string>();
		}
        #region backing fields
        
		private secReusableCatalog __secReusableCatalog;
		private secCompany __secCompany;
		private Guid __GuidCompany;
		private Guid __GuidReusableCatalog;
		private string __ValueString;
		private int? __ValueInt;
		private bool? __ValueBoolean;
		private int? __Bytes;
		private DateTime? __CreatedDate;
		private DateTime? __UpdatedDate;
        #endregion

		/// <summary>
		/// Gets or sets an entity's change-tracking state
		/// </summary>
		[System.ComponentModel.DataAnnotations.Schema.NotMapped]
		public TrackingState TrackingState { get; set; }

        /// <summary>
        /// Gets or sets modified property names, used when TrackingState is set to Modified
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

        #region Parent navigation properties

        /// <summary>
        /// Parent/child navigation property
        /// </summary>
        [DataMember]
        public virtual secReusableCatalog secReusableCatalog
        {
            get { return __secReusableCatalog; }
            set
            { 
				// Clearing a navigation property (null, as when it is not loaded) keeps its key as it
				// is.
				__secReusableCatalog = value;
				if (value != null)
				{
					__GuidReusableCatalog = value.GuidReusableCatalog;
				}
            }
        }

        /// <summary>
        /// Parent/child navigation property
        /// </summary>
        [DataMember]
        public virtual secCompany secCompany
        {
            get { return __secCompany; }
            // Same rule as secReusableCatalog: a non-null company's GuidCompany is copied into the
            // key.
            set
            { 
				__secCompany = value;
				if (value != null)
				{
					__GuidCompany = value.GuidCompany;
				}
            }
        }

        #endregion

        #region scalar properties

        [DataMember]
		public Guid GuidCompany
		{
			get{ return __GuidCompany; }
			// The key is a non-nullable Guid, so there is no clearing case. A differing id
			// replaces a loaded secCompany with a stub holding only that GuidCompany, and an equal
			// id or an unloaded navigation leaves it alone.
			set
			{
				__GuidCompany = value;

				if (__secCompany != null && __secCompany.GuidCompany != value)
				{
					__secCompany = new secCompany() { GuidCompany = value};
				}
			}
		}

        [DataMember]
		public Guid GuidReusableCatalog
		{
			get{ return __GuidReusableCatalog; }
			// Same rule as GuidCompany, producing a secReusableCatalog stub.
			set
			{
				__GuidReusableCatalog = value;

				if (__secReusableCatalog != null && __secReusableCatalog.GuidReusableCatalog != value)
				{
					__secReusableCatalog = new secReusableCatalog() { GuidReusableCatalog = value};
				}
			}
		}

        [DataMember]
		public string ValueString
		{
			get{ return __ValueString; }
			set{ __ValueString = value; }
		}

        /// <summary>
        /// ValueString, ValueInt and ValueBoolean are independent, and nothing here limits how many
        /// of them are set.
        /// </summary>
        [DataMember]
		public int? ValueInt
		{
			get{ return __ValueInt; }
			set{ __ValueInt = value; }
		}

        [DataMember]
		public bool? ValueBoolean
		{
			get{ return __ValueBoolean; }
			set{ __ValueBoolean = value; }
		}

        [DataMember]
		public int? Bytes
		{
			get{ return __Bytes; }
			set{ __Bytes = value; }
		}

        [DataMember]
		public DateTime? CreatedDate
		{
			get{ return __CreatedDate; }
			set{ __CreatedDate = value; }
		}

        [DataMember]
		public DateTime? UpdatedDate
		{
			get{ return __UpdatedDate; }
			set{ __UpdatedDate = value; }
		}
        #endregion
	}
}
