/*
 * Defines the secDataColumn entity, which Entity Framework maps to table dbo.secDataColumn. It
 * holds a table name, a column name and a column value under a Guid id, plus audit dates and a
 * collection of secRoleDataPermission objects. Every stored value is a plain property over a
 * private field. Key, the two Unix-time getters and ToString compute their results on each call
 * from GuidDataColumn, the dates and TableName. Either constructor leaves ModifiedProperties and
 * the permission collection non-null, because the two-argument one runs the parameterless one
 * first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;
using System.Linq;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using SOLLAVO.Core;
using SOLLAVO.Core.Common.GlobalObjects;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.Entities;
using Convert = System.Convert;
using System.Xml.Serialization;
using System.Dynamic;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// The IsReference setting on both serializer attributes makes an instance that appears twice
    /// in one graph come out once, followed by references to it.
    /// </summary>
    [Serializable]
    [EntityInfo(PropertyKeyName = "GuidDataColumn", PropertyDefaultText = "TableName"
        , CreatedDatePropertyName = "CreatedDate", UpdatedDatePropertyName = "UpdatedDate")]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [JsonObject(IsReference = true)]
    [Table("secDataColumn", Schema = "dbo")]
    [DynamicLinqType]
    public class secDataColumn : ITrackable, IMyEntity
    {
         private string __TableName;
         private string __ColumnName;
         private string __ColumnValue;
         private Guid __GuidDataColumn;
         private int? __Bytes;
         private DateTime? __CreatedDate;
         private DateTime? __UpdatedDate;
         public static readonly string EntityName = "secDataColumn";
         public static readonly string EntitySetName = "secDataColumns";
         /// <summary>
         /// Name strings for each property and for the secRoleDataPermissions navigation. Nothing
         /// keeps them in step with the real members, so a rename must be repeated here by hand.
         /// </summary>
         public struct PropertyNames
         {
            public static readonly string TableName = "TableName";
            public static readonly string ColumnName = "ColumnName";
            public static readonly string ColumnValue = "ColumnValue";
            public static readonly string GuidDataColumn = "GuidDataColumn";
            public static readonly string Bytes = "Bytes";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string secRoleDataPermissions = "secRoleDataPermissions";
         }

        /// <summary>
        /// Constructor for secDataColumn.
        /// </summary>
        public secDataColumn(Guid? guidDataColumn, string tableName) : this()
        {
            // A null id leaves TableName unset too. ModifiedProperties and secRoleDataPermissions
            // are created by the default constructor.
            if (guidDataColumn != null)
            {
                // Only null is rejected above; any Guid value is unwrapped and becomes the id, and
                // TableName is set with it.
                this.GuidDataColumn = (Guid)guidDataColumn;
                    this.TableName = tableName;
            }
        }
        /// <summary>
        /// Get and set the key of this secDataColumn.
        /// </summary>
        [NotMapped]
        public string Key
        {
                // Returns GuidDataColumn in the default 36-character hyphenated form. Text given
                // to the setter in another accepted format comes back in this form.
                get
                {
                    var builder = new System.Text.StringBuilder();
                    builder.Append(this.GuidDataColumn.ToString());
                    return builder.ToString();
                }
                set
                {
                        // A null or malformed string makes Guid.Parse throw, and GuidDataColumn is
                        // left as it was.
                        this.GuidDataColumn = Guid.Parse(value);
                }
        }

        /// <summary>
        /// Gets the updated date in Unix time.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS
        {
            get
            {
                // The result is seconds since 1970-01-01 with the fraction kept; for example,
                // 1970-01-01 00:01:30 gives 90. Kind is not taken into account by the subtraction,
                // and a null date yields null.
                if (UpdatedDate.HasValue)
                    return (UpdatedDate.Value - (new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc))).TotalSeconds;
                else
                    return new Nullable<double>();
            }
        }

        /// <summary>
        /// Gets the created date in Unix time.
        /// </summary>
        [NotMapped]
        public double? _CreatedDateTS
        {
            get
            {
                // Mirrors the updated-date getter for CreatedDate; dates before the epoch give
                // negative seconds.
                if (CreatedDate.HasValue)
                    return (CreatedDate.Value - (new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc))).TotalSeconds;
                else
                    return new Nullable<double>();
            }
        }

        /// <summary>
        /// Gets the CreatedByUser. This property links to a UserInfo object
        /// </summary>
        [NotMapped]
        public UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Converts this secDataColumn to a string representation.
        /// </summary>
        public override string ToString()
        {
            // Uses TableName, the same property EntityInfo gives as default text. A null TableName
            // yields an empty string, so callers never receive null.
            if (this.TableName != null)
                return this.TableName.ToString();
            return string.Empty;
        }

        /// <summary>
        /// Constructor for secDataColumn.
        /// </summary>
        public secDataColumn()
        {
            // The permission set and the modified-property list exist from construction onward, so
            // adding to them needs no prior null check.
            this.ModifiedProperties = new List<string>();
            this.secRoleDataPermissions = new HashSet<secRoleDataPermission>();
        }


        /// <summary>
        /// Gets or sets the secRoleDataPermissions for this secDataColumn.
        /// </summary>
        public virtual ICollection<secRoleDataPermission> secRoleDataPermissions { get; set; }


        /// <summary>
        /// TableName, ColumnName and ColumnValue are stored exactly as given; nothing in this class
        /// checks that they name an existing table or column.
        /// </summary>
        [DataMember]
        public string TableName
        {
            get => __TableName;
            set => __TableName = value;
        }

        [DataMember]
        public string ColumnName
        {
            get => __ColumnName;
            set => __ColumnName = value;
        }

        [DataMember]
        public string ColumnValue
        {
            get => __ColumnValue;
            set => __ColumnValue = value;
        }

        [DataMember]
        public Guid GuidDataColumn
        {
            get => __GuidDataColumn;
            set => __GuidDataColumn = value;
        }

        [DataMember]
        public int? Bytes
        {
            get => __Bytes;
            set => __Bytes = value;
        }

        [DataMember]
        public DateTime? CreatedDate
        {
            get => __CreatedDate;
            set => __CreatedDate = value;
        }

        /// <summary>
        /// The _UpdatedDateTS getter reads this value on each call, so setting it changes that
        /// derived number immediately.
        /// </summary>
        [DataMember]
        public DateTime? UpdatedDate
        {
            get => __UpdatedDate;
            set => __UpdatedDate = value;
        }

        /// <summary>
        /// Gets or sets the state of this TrackableEntity.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }

        /// <summary>
        /// Gets or sets modified properties of this TrackableEntity.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

    }
}
