/*
 * Represents one row of dbo.secNoSQLOption, which holds a key, a Name and a NameKey and has no
 * navigations. Key gives GuidNoSQLOption as text, and ToString gives the Name or an empty string.
 * Both constructors create an empty ModifiedProperties list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// Name is listed as required, yet neither constructor enforces it. Passing a null name, or no
    /// key, leaves Name null.
    /// </summary>
    [Serializable()]
    [EntityInfo(PropertyKeyName = "GuidNoSQLOption", PropertyDefaultText = "Name", RequiredProperties = "Name")]
    [Table("secNoSQLOption", Schema="dbo")]
    [System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqType]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secNoSQLOption : ITrackable, IMyEntity
    {
		private System.Guid __GuidNoSQLOption;
		private string __Name;
		private string __NameKey;
		
		/// <summary>
		/// Inicialize una nueva instancia de la clase
		/// </summary>
		/// <param name="guidNoSQLOption">Inserte un valor para la propiedad 'GuidNoSQLOption'</param>
		/// <param name="name">Inserte un valor para la propiedad 'Name'</param>
		public secNoSQLOption(System.Nullable<System.Guid> guidNoSQLOption, string name) : this()
        {
			// Without a key, name is ignored too, so the instance keeps its default empty GUID and
			// a null Name.
			if (guidNoSQLOption.HasValue)
            {
				this.GuidNoSQLOption = guidNoSQLOption.Value;
				this.Name = name;
			}
        }
		
		[NotMapped]
        public string Key
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(this.GuidNoSQLOption.ToString());
                return sb.ToString();
            }
            set
            {
                // Invalid or null text makes Guid.Parse throw, and GuidNoSQLOption keeps its old
                // value.
                this.GuidNoSQLOption = Guid.Parse(value);
            }
        }
		
		[NotMapped]
		public UserInfo CreatedByUser { get; set; }

        public override string ToString()
        {
           
            // Falls back to "" when Name is null, so the result is never null.
            if (this.Name != null)
                return this.Name.ToString();
            else
				return "";
        }

        /// <summary>
        /// Inicialize una nueva instancia de la clase
        /// </summary>
        public secNoSQLOption()
        {
			this.ModifiedProperties = new List<string>();
        }

        [DataMember]
        public System.Guid GuidNoSQLOption
        {
            get { return __GuidNoSQLOption; }
            set { __GuidNoSQLOption = value; }
        }

        [DataMember]
        public string Name
        {
            get { return __Name; }
            set { __Name = value; }
        }

        /// <summary>
        /// Neither constructor sets NameKey, so it stays null until it is assigned.
        /// </summary>
        [DataMember]
        public string NameKey
        {
            get { return __NameKey; }
            set { __NameKey = value; }
        }

        #region Change-Tracking
		
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
       
        #endregion
		
		/// <summary>
		/// Name strings for the three properties, kept equal to the property names.
		/// </summary>
		public struct PropertyNames
        {
			public static readonly string GuidNoSQLOption = "GuidNoSQLOption";
			public static readonly string Name = "Name";
			public static readonly string NameKey = "NameKey";
        }
		
		public static readonly string EntityName = "secNoSQLOption";
		public static readonly string EntitySetName = "secNoSQLOptions";
    }
}
