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
	/// Lista de opciones que pertencen a un módulo
	/// </summary>
	[Serializable, EntityInfo(PropertyKeyName="GuidModuleOption", PropertyDefaultText="Name", RequiredProperties="Name,NameKey", CreatedDatePropertyName="CreatedDate", UpdatedDatePropertyName="UpdatedDate"), Table("secModuleOptions", Schema="dbo"), DynamicLinqType, JsonObject(IsReference = true), DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public class secModuleOption : ITrackable, IMyEntity
	{
		#region Primitive Properties

		/// <summary>
		/// Text form of GuidModuleOption. The setter throws on null or on text that is not a Guid.
		/// </summary>
		[NotMapped]
		public string Key
		{
			get
			{
				var val = new StringBuilder();
				val.Append(  GuidModuleOption.ToString() );
				return val.ToString();
			}
			set
			{
				this.GuidModuleOption = System.Guid.Parse( value );
			}
		}

		/// <summary>
		/// Seconds since 1970-01-01 for UpdatedDate, or null when it is null. The DateTime Kind
		/// does not change the result. For example, 1970-01-11 00:00 gives 864000.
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
		/// Returns Name, the default text. Null gives an empty string.
		/// </summary>
		public override string ToString()
		{
			if ( Name != null ) return Name.ToString();
			else return string.Empty;
		}
		#endregion
		public static readonly string EntityName = "secModuleOption";
		public static readonly string EntitySetName = "secModuleOptions";

		/// <summary>
		/// Names used for dynamic LINQ and tracking. secModComOptions is the child collection. It
		/// matches the plural property below, not the entity name.
		/// </summary>
		public struct PropertyNames{
			public static readonly     string secModComOptions = "secModComOptions";
			public static readonly     string secModule = "secModule";
			public static readonly     string GuidModuleOption = "GuidModuleOption";
			public static readonly     string GuidModule = "GuidModule";
			public static readonly     string Name = "Name";
			public static readonly     string NameKey = "NameKey";
			public static readonly     string OptionDataType = "OptionDataType";
			public static readonly     string DefaultValueString = "DefaultValueString";
			public static readonly     string DefaultValueDecimal = "DefaultValueDecimal";
			public static readonly     string DefaultValueDateTime = "DefaultValueDateTime";
			public static readonly     string DefaultValueBoolean = "DefaultValueBoolean";
			public static readonly     string DefaultValueInt = "DefaultValueInt";
			public static readonly     string Description = "Description";
			public static readonly     string Bytes = "Bytes";
			public static readonly     string CreatedDate = "CreatedDate";
			public static readonly     string UpdatedDate = "UpdatedDate";

		}

		/// <summary>
		/// Creates an empty child collection so callers can add per-company values without a null
		/// check.
		/// </summary>
		public secModuleOption()
		{
		    ModifiedProperties = new List<string>();
		    this.secModComOptions = new HashSet<secModComOption>();
		}

		/// <summary>
		/// This overload gets ModifiedProperties and secModComOptions from the parameterless one.
		/// When guidModuleOption is null, the key and Name are also left at their defaults.
		/// </summary>
		public secModuleOption(Guid? guidModuleOption, string name) : this()
		{
		    if (guidModuleOption.HasValue)
		    {
			    GuidModuleOption = guidModuleOption.Value;
			    Name = name;
		    }
		}

		/// <summary>
		/// Per-company values for this option. It is a plain property and has no DataMember, unlike
		/// the navigation below.
		/// </summary>
		public virtual ICollection<secModComOption> secModComOptions { get; set; }

		private secModule __secModule;
		/// <summary>
		/// Setting the module also writes its GuidModule into the backing field, skipping the
		/// GuidModule setter. Null keeps it.
		/// </summary>
		[DataMember]
		public virtual secModule secModule
		{
			get
			{
				return __secModule;
			}

			set
			{
				__secModule = value;
				if ( value != null )
				{
					__GuidModule = new Guid?(value.GuidModule);
				}

			}
		}

		/// <summary>
		/// Guid de la opción de módulo
		/// </summary>
		private System.Guid __GuidModuleOption;
		/// <summary>
		/// Guid de la opción de módulo
		/// </summary>
		[DataMember]
		public System.Guid GuidModuleOption
		{
			get
			{
				return __GuidModuleOption;
			}

			set
			{
				__GuidModuleOption = value;
			}
		}

		/// <summary>
		/// Guid del módulo
		/// </summary>
		private Guid? __GuidModule;
		/// <summary>
		/// Guid del módulo
		/// </summary>
		[DataMember]
		public Guid? GuidModule
		{
			get
			{
				return __GuidModule;
			}

			// Null drops secModule. A different Guid replaces a loaded module with a new object
			// holding only that key. The same Guid, or no loaded module, keeps it.
			set
			{
				__GuidModule = value;
				if ( ! value.HasValue )
				{
					__secModule = null;
				}
				else
				{
					if ( __secModule != null && __secModule.GuidModule != value.Value ) __secModule = new secModule{ GuidModule = value.Value };
				}

			}
		}

		/// <summary>
		/// Nombre
		/// </summary>
		private string __Name;
		/// <summary>
		/// Nombre
		/// </summary>
		[DataMember]
		public string Name
		{
			get
			{
				return __Name;
			}

			set
			{
				__Name = value;
			}
		}

		/// <summary>
		/// Clave de la opción
		/// </summary>
		private string __NameKey;
		/// <summary>
		/// Clave de la opción
		/// </summary>
		[DataMember]
		public string NameKey
		{
			get
			{
				return __NameKey;
			}

			set
			{
				__NameKey = value;
			}
		}

		/// <summary>
		/// Tipo de datos:[String],[Decimal],[Date],[Boolean],[Int]
		/// </summary>
		private string __OptionDataType;
		/// <summary>
		/// Tipo de datos:[String],[Decimal],[Date],[Boolean],[Int]
		/// </summary>
		[DataMember]
		public string OptionDataType
		{
			get
			{
				return __OptionDataType;
			}

			set
			{
				__OptionDataType = value;
			}
		}

		/// <summary>
		/// Valor por defecto cuando el tipo de dato es texto
		/// </summary>
		private string __DefaultValueString;
		/// <summary>
		/// Valor por defecto cuando el tipo de dato es texto
		/// </summary>
		[DataMember]
		public string DefaultValueString
		{
			get
			{
				return __DefaultValueString;
			}

			set
			{
				__DefaultValueString = value;
			}
		}

		/// <summary>
		/// Valor por defecto cuando el tipo de dato es decimal
		/// </summary>
		private decimal? __DefaultValueDecimal;
		/// <summary>
		/// Valor por defecto cuando el tipo de dato es decimal
		/// </summary>
		[DataMember]
		public decimal? DefaultValueDecimal
		{
			get
			{
				return __DefaultValueDecimal;
			}

			set
			{
				__DefaultValueDecimal = value;
			}
		}

		/// <summary>
		/// Valor por defecto cuando el tipo de dato es fecha
		/// </summary>
		private DateTime? __DefaultValueDateTime;
		/// <summary>
		/// Valor por defecto cuando el tipo de dato es fecha
		/// </summary>
		[DataMember]
		public DateTime? DefaultValueDateTime
		{
			get
			{
				return __DefaultValueDateTime;
			}

			set
			{
				__DefaultValueDateTime = value;
			}
		}

		/// <summary>
		/// Valor por defecto cuando el tipo de dato es lógico
		/// </summary>
		private bool? __DefaultValueBoolean;
		/// <summary>
		/// Valor por defecto cuando el tipo de dato es lógico
		/// </summary>
		[DataMember]
		public bool? DefaultValueBoolean
		{
			get
			{
				return __DefaultValueBoolean;
			}

			set
			{
				__DefaultValueBoolean = value;
			}
		}

		/// <summary>
		/// Valor por defecto cuando el tipo de dato es entero
		/// </summary>
		private long? __DefaultValueInt;
		/// <summary>
		/// Valor por defecto cuando el tipo de dato es entero
		/// </summary>
		[DataMember]
		public long? DefaultValueInt
		{
			get
			{
				return __DefaultValueInt;
			}

			set
			{
				__DefaultValueInt = value;
			}
		}

		/// <summary>
		/// Descripción
		/// </summary>
		private string __Description;
		/// <summary>
		/// Descripción
		/// </summary>
		[DataMember]
		public string Description
		{
			get
			{
				return __Description;
			}

			set
			{
				__Description = value;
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
