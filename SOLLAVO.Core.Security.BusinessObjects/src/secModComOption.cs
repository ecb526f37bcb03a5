using SOLLAVO.Core.Common.Entities.Metadata;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Text;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.GlobalObjects;
using Newtonsoft.Json;

namespace SOLLAVO.Core.Security.BusinessObjects {
	/// <summary>
	/// Opciones específicas por compañía por módulo
	/// </summary>
	[Serializable, EntityInfo(PropertyKeyName="GuidModCompOption", PropertyDefaultText="ValueString", CompanyPropertyName="GuidCompany", CreatedDatePropertyName="CreatedDate", UpdatedDatePropertyName="UpdatedDate"), Table("secModComOptions", Schema="dbo"), DynamicLinqType, JsonObject(IsReference = true), DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public class secModComOption : ITrackable, IMyEntity
	{
		#region Primitive Properties

		/// <summary>
		/// Text form of GuidModCompOption. The getter writes the default hyphenated Guid format.
		/// The setter throws on null or on text that is not a Guid.
		/// </summary>
		[NotMapped]
		public string Key
		{
			get
			{
				var val = new StringBuilder();
				val.Append(  GuidModCompOption.ToString() );
				return val.ToString();
			}
			set
			{
				this.GuidModCompOption = System.Guid.Parse( value );
			}
		}

		/// <summary>
		/// Seconds since 1970-01-01 for UpdatedDate, or null when it is null. Kind is ignored in
		/// the subtraction. For example, 1970-01-01 01:00 gives 3600.
		/// </summary>
		[NotMapped]
		public double? _UpdatedDateTS
		{
			get
			{
				return UpdatedDate.HasValue ? ( UpdatedDate.Value - new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ) ).TotalSeconds : (double?)null;
			}
		}

		/// <summary>
		/// Same conversion as _UpdatedDateTS, for CreatedDate.
		/// </summary>
		[NotMapped]
		public double? _CreatedDateTS
		{
			get
			{
				return CreatedDate.HasValue ? ( CreatedDate.Value - new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ) ).TotalSeconds : (double?)null;
			}
		}

		[NotMapped]
		public UserInfo CreatedByUser { get; set; }
		/// <summary>
		/// Returns ValueString, which is the default text, even when the option holds a value of
		/// another type. Null gives an empty string.
		/// </summary>
		public override string ToString()
		{
			if ( ValueString != null ) return ValueString.ToString();
			else return string.Empty;
		}
		#endregion
		public static readonly string EntityName = "secModComOption";
		public static readonly string EntitySetName = "secModComOptions";

		/// <summary>
		/// Name strings that must match the property names exactly for lookups by name.
		/// </summary>
		public struct PropertyNames{
			public static readonly     string secModuleOption = "secModuleOption";
			public static readonly     string secCompany = "secCompany";
			public static readonly     string GuidModCompOption = "GuidModCompOption";
			public static readonly     string GuidCompany = "GuidCompany";
			public static readonly     string ValueInt = "ValueInt";
			public static readonly     string ValueString = "ValueString";
			public static readonly     string ValueBoolean = "ValueBoolean";
			public static readonly     string ValueDecimal = "ValueDecimal";
			public static readonly     string ValueDateTime = "ValueDateTime";
			public static readonly     string GuidModuleOption = "GuidModuleOption";
			public static readonly     string Bytes = "Bytes";
			public static readonly     string CreatedDate = "CreatedDate";
			public static readonly     string UpdatedDate = "UpdatedDate";

		}

		/// <summary>
		/// Starts with an empty ModifiedProperties list.
		/// </summary>
		public secModComOption()
		{
		    ModifiedProperties = new List<string>();
		}

		/// <summary>
		/// When guidModCompOption is null, nothing is assigned. The key stays Guid.Empty and
		/// ValueString stays null.
		/// </summary>
		public secModComOption(Guid? guidModCompOption, string valueString) : this()
		{
		    if (guidModCompOption.HasValue)
		    {
			    GuidModCompOption = guidModCompOption.Value;
			    ValueString = valueString;
		    }
		}

		private secModuleOption __secModuleOption;
		/// <summary>
		/// Setting the option definition also writes its GuidModuleOption into the key's backing
		/// field, skipping that setter. Null keeps the key.
		/// </summary>
		[DataMember]
		public virtual secModuleOption secModuleOption
		{
			get
			{
				return __secModuleOption;
			}

			set
			{
				__secModuleOption = value;
				if ( value != null )
				{
					__GuidModuleOption = new Guid?(value.GuidModuleOption);
				}

			}
		}

		private secCompany __secCompany;
		/// <summary>
		/// Setting the company also writes its GuidCompany into the backing field, skipping the
		/// GuidCompany setter. Null keeps the key.
		/// </summary>
		[DataMember]
		public virtual secCompany secCompany
		{
			get
			{
				return __secCompany;
			}

			set
			{
				__secCompany = value;
				if ( value != null )
				{
					__GuidCompany = new Guid?(value.GuidCompany);
				}

			}
		}

		/// <summary>
		/// Guid de la opción completo
		/// </summary>
		private System.Guid __GuidModCompOption;
		/// <summary>
		/// Guid de la opción completo
		/// </summary>
		[DataMember]
		public System.Guid GuidModCompOption
		{
			get
			{
				return __GuidModCompOption;
			}

			set
			{
				__GuidModCompOption = value;
			}
		}

		/// <summary>
		/// Guid de la compañía
		/// </summary>
		private System.Guid? __GuidCompany;
		/// <summary>
		/// Guid de la compañía
		/// </summary>
		[DataMember]
		public System.Guid? GuidCompany
		{
			get
			{
				return __GuidCompany;
			}

			// Null drops the loaded secCompany. A different Guid replaces a loaded company with a
			// new object holding only that key. An equal Guid, or no loaded company, leaves the
			// navigation untouched.
			set
			{
				__GuidCompany = value;
				if ( ! value.HasValue )
				{
					__secCompany = null;
				}
				else
				{
					if ( __secCompany != null && __secCompany.GuidCompany != value.Value ) __secCompany = new secCompany{ GuidCompany = value.Value };
				}

			}
		}

		/// <summary>
		/// Valor tipo entero
		/// </summary>
		private int? __ValueInt;
		/// <summary>
		/// Valor tipo entero
		/// </summary>
		[DataMember]
		public int? ValueInt
		{
			get
			{
				return __ValueInt;
			}

			set
			{
				__ValueInt = value;
			}
		}

		/// <summary>
		/// Valor tipo texto
		/// </summary>
		private string __ValueString;
		/// <summary>
		/// Valor tipo texto
		/// </summary>
		[DataMember]
		public string ValueString
		{
			get
			{
				return __ValueString;
			}

			set
			{
				__ValueString = value;
			}
		}

		/// <summary>
		/// Valor tipo lógico
		/// </summary>
		private bool? __ValueBoolean;
		/// <summary>
		/// Valor tipo lógico
		/// </summary>
		[DataMember]
		public bool? ValueBoolean
		{
			get
			{
				return __ValueBoolean;
			}

			set
			{
				__ValueBoolean = value;
			}
		}

		/// <summary>
		/// Valor tipo decimal
		/// </summary>
		private decimal? __ValueDecimal;
		/// <summary>
		/// Valor tipo decimal
		/// </summary>
		[DataMember]
		public decimal? ValueDecimal
		{
			get
			{
				return __ValueDecimal;
			}

			set
			{
				__ValueDecimal = value;
			}
		}

		/// <summary>
		/// Valor tipo fecha
		/// </summary>
		private DateTime? __ValueDateTime;
		/// <summary>
		/// Valor tipo fecha
		/// </summary>
		[DataMember]
		public DateTime? ValueDateTime
		{
			get
			{
				return __ValueDateTime;
			}

			set
			{
				__ValueDateTime = value;
			}
		}

		private Guid? __GuidModuleOption;
		[DataMember]
		public Guid? GuidModuleOption
		{
			get
			{
				return __GuidModuleOption;
			}

			// Same rule as GuidCompany. Null clears secModuleOption, and a mismatched key replaces
			// a loaded option with a new object that holds only the key.
			set
			{
				__GuidModuleOption = value;
				if ( ! value.HasValue )
				{
					__secModuleOption = null;
				}
				else
				{
					if ( __secModuleOption != null && __secModuleOption.GuidModuleOption != value.Value ) __secModuleOption = new secModuleOption{ GuidModuleOption = value.Value };
				}

			}
		}

		/// <summary>
		/// Peso de la entidad
		/// </summary>
		private int? __Bytes;
		/// <summary>
		/// Peso de la entidad
		/// </summary>
		[DataMember]
		public int? Bytes
		{
			get
			{
				return __Bytes;
			}

			set
			{
				__Bytes = value;
			}
		}

		private DateTime? __CreatedDate;
		[DataMember]
		public DateTime? CreatedDate
		{
			get
			{
				return __CreatedDate;
			}

			set
			{
				__CreatedDate = value;
			}
		}

		private DateTime? __UpdatedDate;
		[DataMember]
		public DateTime? UpdatedDate
		{
			get
			{
				return __UpdatedDate;
			}

			set
			{
				__UpdatedDate = value;
			}
		}

		/// <summary>
		/// Change state for the trackable-entities pipeline. Not stored in the table.
		/// </summary>
		[NotMapped]
		public TrackingState TrackingState  { get; set; }

		[NotMapped]
		public ICollection<string> ModifiedProperties  { get; set; }
	}
}
