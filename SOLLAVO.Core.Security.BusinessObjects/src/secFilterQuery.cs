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
	/// Metadata de una consulta linq de inteligencia de negocio
	/// </summary>
	[Serializable, EntityInfo(PropertyKeyName="GuidFilterQuery", PropertyDefaultText="Title", RequiredProperties="Title,QueryDisplay", CompanyPropertyName="GuidCompany", CreatedByPropertyName="CreatedBy", UpdatedByPropertyName="UpdatedBy", CreatedDatePropertyName="CreatedDate", UpdatedDatePropertyName="UpdatedDate"), Table("secFilterQueries", Schema="dbo"), DynamicLinqType, JsonObject(IsReference = true), DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
	public class secFilterQuery : ITrackable, IMyEntity
	{
		#region Primitive Properties

		/// <summary>
		/// Text form of the primary key. The getter writes the Guid in its default hyphenated form,
		/// and the setter parses it back. The setter throws on null or on text that is not a Guid.
		/// </summary>
		[NotMapped]
		public string Key
		{
			get
			{
				var val = new StringBuilder();
				val.Append(  GuidFilterQuery.ToString() );
				return val.ToString();
			}
			set
			{
				// This goes through the GuidFilterQuery property, so any later change to that
				// setter also applies here.
				this.GuidFilterQuery = System.Guid.Parse( value );
			}
		}

		/// <summary>
		/// Seconds since 1970-01-01, or null when UpdatedDate is null. DateTime subtraction
		/// compares ticks only, so Kind is ignored. For example, 1970-01-02 00:00 gives 86400.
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
		/// Same conversion as _UpdatedDateTS, applied to CreatedDate. For example, 1970-01-01
		/// 00:01:30 gives 90.
		/// </summary>
		[NotMapped]
		public double? _CreatedDateTS
		{
			get
			{
				return CreatedDate.HasValue ? ( CreatedDate.Value - new DateTime( 1970, 1, 1, 0, 0, 0, DateTimeKind.Utc ) ).TotalSeconds : (double?)null;
			}
		}

		/// <summary>
		/// Filled by callers for display. It is not stored in the table.
		/// </summary>
		[NotMapped]
		public UserInfo CreatedByUser { get; set; }
		/// <summary>
		/// Returns Title, which EntityInfo names as the default text. A null Title gives an empty
		/// string, never null.
		/// </summary>
		public override string ToString()
		{
			if ( Title != null ) return Title.ToString();
			else return string.Empty;
		}
		#endregion
		public static readonly string EntityName = "secFilterQuery";
		public static readonly string EntitySetName = "secFilterQueries";

		/// <summary>
		/// Property names as strings, for dynamic LINQ and tracking lists. Each value must match
		/// its property name exactly, or lookups by name stop finding the property.
		/// </summary>
		public struct PropertyNames{
			public static readonly     string secBusinessObject = "secBusinessObject";
			public static readonly     string Title = "Title";
			public static readonly     string QueryLinq = "QueryLinq";
			public static readonly     string HtmlContent = "HtmlContent";
			public static readonly     string IsShared = "IsShared";
			public static readonly     string CreatedBy = "CreatedBy";
			public static readonly     string UpdatedBy = "UpdatedBy";
			public static readonly     string CreatedDate = "CreatedDate";
			public static readonly     string UpdatedDate = "UpdatedDate";
			public static readonly     string UseMode = "UseMode";
			public static readonly     string GuidBusinessObject = "GuidBusinessObject";
			public static readonly     string GuidFilterQuery = "GuidFilterQuery";
			public static readonly     string GuidCompany = "GuidCompany";
			public static readonly     string Bytes = "Bytes";
			public static readonly     string QueryDisplay = "QueryDisplay";

		}

		/// <summary>
		/// Starts with an empty ModifiedProperties list, so names can be added to it right away.
		/// </summary>
		public secFilterQuery()
		{
		    ModifiedProperties = new List<string>();
		}

		/// <summary>
		/// When guidFilterQuery is null, neither the key nor the title is set. The key stays
		/// Guid.Empty and the title stays null.
		/// </summary>
		public secFilterQuery(Guid? guidFilterQuery, string title) : this()
		{
		    if (guidFilterQuery.HasValue)
		    {
			    GuidFilterQuery = guidFilterQuery.Value;
			    Title = title;
		    }
		}

		private secBusinessObject __secBusinessObject;
		/// <summary>
		/// Setting the navigation also copies its key into the GuidBusinessObject backing field.
		/// This skips that property's setter, so the two never point at different objects. Null
		/// keeps the key.
		/// </summary>
		[DataMember]
		public virtual secBusinessObject secBusinessObject
		{
			get
			{
				return __secBusinessObject;
			}

			set
			{
				__secBusinessObject = value;
				if ( value != null )
				{
					__GuidBusinessObject = new Guid?(value.GuidBusinessObject);
				}

			}
		}

		/// <summary>
		/// Título.
		/// </summary>
		private string __Title;
		/// <summary>
		/// Título.
		/// </summary>
		[DataMember]
		public string Title
		{
			get
			{
				return __Title;
			}

			set
			{
				__Title = value;
			}
		}

		/// <summary>
		/// Consulta Linq
		/// </summary>
		private string __QueryLinq;
		/// <summary>
		/// Consulta Linq
		/// </summary>
		[DataMember]
		public string QueryLinq
		{
			get
			{
				return __QueryLinq;
			}

			set
			{
				__QueryLinq = value;
			}
		}

		/// <summary>
		/// Consulta SQL.
		/// </summary>
		private string __HtmlContent;
		/// <summary>
		/// Consulta SQL.
		/// </summary>
		[DataMember]
		public string HtmlContent
		{
			get
			{
				return __HtmlContent;
			}

			set
			{
				__HtmlContent = value;
			}
		}

		/// <summary>
		/// Campo logico que determina si es compartida con otros usuarios
		/// </summary>
		private bool? __IsShared;
		/// <summary>
		/// Campo logico que determina si es compartida con otros usuarios
		/// </summary>
		[DataMember]
		public bool? IsShared
		{
			get
			{
				return __IsShared;
			}

			set
			{
				__IsShared = value;
			}
		}

		/// <summary>
		/// Guid del usuario creador de la consulta. Puede no existir usuario creador.
		/// </summary>
		private Guid? __CreatedBy;
		/// <summary>
		/// Guid del usuario creador de la consulta. Puede no existir usuario creador.
		/// </summary>
		[DataMember]
		public Guid? CreatedBy
		{
			get
			{
				return __CreatedBy;
			}

			set
			{
				__CreatedBy = value;
			}
		}

		/// <summary>
		/// Guid del usuario que realizo la última actualización al registro
		/// </summary>
		private Guid? __UpdatedBy;
		/// <summary>
		/// Guid del usuario que realizo la última actualización al registro
		/// </summary>
		[DataMember]
		public Guid? UpdatedBy
		{
			get
			{
				return __UpdatedBy;
			}

			set
			{
				__UpdatedBy = value;
			}
		}

		/// <summary>
		/// Fecha en la cual se creo el registro
		/// </summary>
		private DateTime? __CreatedDate;
		/// <summary>
		/// Fecha en la cual se creo el registro
		/// </summary>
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

		/// <summary>
		/// Fecha en la cual se actualizo el registro
		/// </summary>
		private DateTime? __UpdatedDate;
		/// <summary>
		/// Fecha en la cual se actualizo el registro
		/// </summary>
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

		private string __UseMode;
		[DataMember]
		public string UseMode
		{
			get
			{
				return __UseMode;
			}

			set
			{
				__UseMode = value;
			}
		}

		private Guid? __GuidBusinessObject;
		/// <summary>
		/// Keeps the loaded secBusinessObject in step with the foreign key. Null drops the
		/// navigation. A different Guid swaps a loaded navigation for a new object that holds only
		/// that key. The same Guid, or no loaded navigation, leaves it as it is.
		/// </summary>
		[DataMember]
		public Guid? GuidBusinessObject
		{
			get
			{
				return __GuidBusinessObject;
			}

			set
			{
				__GuidBusinessObject = value;
				if ( ! value.HasValue )
				{
					__secBusinessObject = null;
				}
				else
				{
					// The new object carries only its key. Any other data from the previous
					// navigation is not kept.
					if ( __secBusinessObject != null && __secBusinessObject.GuidBusinessObject != value.Value ) __secBusinessObject = new secBusinessObject{ GuidBusinessObject = value.Value };
				}

			}
		}

		/// <summary>
		/// Guid de la consulta
		/// </summary>
		private Guid __GuidFilterQuery;
		/// <summary>
		/// Guid de la consulta
		/// </summary>
		[DataMember]
		public Guid GuidFilterQuery
		{
			get
			{
				return __GuidFilterQuery;
			}

			set
			{
				__GuidFilterQuery = value;
			}
		}

		/// <summary>
		/// Guid de la compañía a la que pertenece la consulta
		/// </summary>
		private Guid? __GuidCompany;
		/// <summary>
		/// Guid de la compañía a la que pertenece la consulta
		/// </summary>
		[DataMember]
		public Guid? GuidCompany
		{
			get
			{
				return __GuidCompany;
			}

			set
			{
				__GuidCompany = value;
			}
		}

		/// <summary>
		/// Peso de la consulta HtmlContent
		/// </summary>
		private int? __Bytes;
		/// <summary>
		/// Peso de la consulta HtmlContent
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

		/// <summary>
		/// Change state for the trackable-entities pipeline. Not stored in the table.
		/// </summary>
		[NotMapped]
		public TrackingState TrackingState  { get; set; }

		[NotMapped]
		public ICollection<string> ModifiedProperties  { get; set; }
	}
}
