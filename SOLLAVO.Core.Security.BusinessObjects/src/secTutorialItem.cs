/*
 * Represents one step of a tutorial in dbo.secTutorialItem, with an order number, an image URL,
 * HTML content, audit ids and dates, and a nullable soft-delete flag. Each item points to its
 * parent through both GuidTutorial and the secTutorial object. The two setters keep them
 * consistent, by the same rules secTutorial uses for its module. Key, the Unix-second timestamps
 * and ToString give the id, dates and image URL as text or numbers. Only the parameterless
 * constructor creates ModifiedProperties, and the other constructor chains to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;
using Newtonsoft.Json;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// Reference preservation matters because a tutorial holds its items and each item points back
    /// through secTutorial, so a second visit to an object is written as a reference rather than
    /// recursing.
    /// </summary>
    [Serializable]
    [EntityInfo(PropertyKeyName = nameof(GuidTutorialItem), PropertyDefaultText = nameof(ImageUrl), CreatedByPropertyName = nameof(CreatedBy), UpdatedByPropertyName = nameof(UpdatedBy), CreatedDatePropertyName = nameof(CreatedDate), UpdatedDatePropertyName = nameof(UpdatedDate), DeletedPropertyName = nameof(IsDeleted))]
    [Table("secTutorialItem", Schema = "dbo")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secTutorialItem : ITrackable, IMyEntity
    {
        public static readonly string EntityName = "secTutorialItem";
        public static readonly string EntitySetName = "secTutorialItems";

        /// <summary>
        /// One string per property, each equal to the property's name, including the secTutorial
        /// navigation property; being static readonly, they are not compile-time constants.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string GuidTutorialItem = "GuidTutorialItem";
            public static readonly string OrderItem = "OrderItem";
            public static readonly string GuidTutorial = "GuidTutorial";
            public static readonly string ImageUrl = "ImageUrl";
            public static readonly string OrderContentHtml = "OrderContentHtml";
            public static readonly string CreatedBy = "CreatedBy";
            public static readonly string UpdatedBy = "UpdatedBy";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string IsDeleted = "IsDeleted";
            public static readonly string secTutorial = "secTutorial";
        }

        /// <summary>
        /// The id and image URL are set only when an id is given. A null id ignores imageUrl.
        /// This one chains to the parameterless constructor, so ModifiedProperties is created.
        /// </summary>
        public secTutorialItem(System.Guid? guidTutorialItem, string imageUrl) : this()
        {
            if (guidTutorialItem != null)
            {
                this.GuidTutorialItem = guidTutorialItem.Value;

                this.ImageUrl = imageUrl;

            }
        }

        /// <summary>
        /// The getter gives GuidTutorialItem in Guid's default hyphenated form; the setter uses
        /// Guid.Parse, which throws on null or malformed text and leaves the id unchanged.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
                StringBuilder obj = new StringBuilder();
                obj.Append(GuidTutorialItem.ToString());
                return obj.ToString();
            }
            set
            {
                GuidTutorialItem = Guid.Parse(value);
            }
        }
        /// <summary>
        /// UpdatedDate as Unix seconds, or null when unset. Kind is ignored, so local times count
        /// as UTC; one hour after the epoch gives 3600.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS
        {
            get
            {
                if (UpdatedDate != null)
                {
                    return (UpdatedDate.Value
                                - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc))
                                .TotalSeconds;
                }
                return null;
            }
        }
        /// <summary>
        /// Same conversion for CreatedDate; a minute and a half after the epoch gives 90, and dates
        /// before it give negative values.
        /// </summary>
        [NotMapped]
        public double? _CreatedDateTS
        {
            get
            {
                if (CreatedDate != null)
                {
                    return (CreatedDate.Value
                                - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc))
                                .TotalSeconds;
                }
                return null;
            }
        }
        [NotMapped]
        public SOLLAVO.Core.Common.GlobalObjects.UserInfo CreatedByUser { get; set; }
        /// <summary>
        /// Returns the image URL, or an empty string when none is set; the entity metadata also
        /// names ImageUrl as the default text property.
        /// </summary>
        public override string ToString()
        {
            if(this.ImageUrl != null) return this.ImageUrl.ToString();
			else return string.Empty;

        }

        /// <summary>
        /// Creates only ModifiedProperties; unlike secTutorial, there is no child collection to
        /// start.
        /// </summary>
        public secTutorialItem()
        {
            ModifiedProperties = new List<string>();
        }

        [DataMember]
        public virtual secTutorial secTutorial
        { 
            get{
                return __secTutorial;
            }

            // Assigning the parent tutorial copies its id into GuidTutorial, and null keeps it.
            // The GuidTutorial setter's stub logic is bypassed.
            set{
                __secTutorial = value;
                if(value != null) 
                {
                        __GuidTutorial = value.GuidTutorial;
                }
            } 
        }
        private secTutorial __secTutorial;

        [DataMember]
        public System.Guid GuidTutorialItem
        { 
            get{
                return __GuidTutorialItem;
            }

            set{
                __GuidTutorialItem = value;
            } 
        }
        private System.Guid __GuidTutorialItem;

        /// <summary>
        /// Nullable, and this class applies no range or uniqueness check, so two items of one
        /// tutorial can share a number or have none.
        /// </summary>
        [DataMember]
        public int? OrderItem
        { 
            get{
                return __OrderItem;
            }

            set{
                __OrderItem = value;
            } 
        }
        private int? __OrderItem;

        /// <summary>
        /// Null clears the parent object. A new id that differs from the loaded parent's replaces
        /// it with new secTutorial { GuidTutorial = value }. That runs secTutorial's parameterless
        /// constructor, so the new object has only the id and an empty items set that does not
        /// contain this item. With no parent loaded none is created, and setting the same id keeps
        /// the loaded parent.
        /// </summary>
        [DataMember]
        public Guid? GuidTutorial
        { 
            get{
                return __GuidTutorial;
            }

            set{
                __GuidTutorial = value;
                    if(!value.HasValue) 
                        __secTutorial = null;
                    else if(__secTutorial != null && __secTutorial.GuidTutorial != value.Value) 
                        __secTutorial = new secTutorial { GuidTutorial = value.Value };
            } 
        }
        private Guid? __GuidTutorial;

        [DataMember]
        public string ImageUrl
        { 
            get{
                return __ImageUrl;
            }

            set{
                __ImageUrl = value;
            } 
        }
        private string __ImageUrl;

        /// <summary>
        /// Stored as given; this setter applies no encoding or validation to the HTML.
        /// </summary>
        [DataMember]
        public string OrderContentHtml
        { 
            get{
                return __OrderContentHtml;
            }

            set{
                __OrderContentHtml = value;
            } 
        }
        private string __OrderContentHtml;

        [DataMember]
        public Guid? CreatedBy
        { 
            get{
                return __CreatedBy;
            }

            set{
                __CreatedBy = value;
            } 
        }
        private Guid? __CreatedBy;

        [DataMember]
        public Guid? UpdatedBy
        { 
            get{
                return __UpdatedBy;
            }

            set{
                __UpdatedBy = value;
            } 
        }
        private Guid? __UpdatedBy;

        [DataMember]
        public DateTime? CreatedDate
        { 
            get{
                return __CreatedDate;
            }

            set{
                __CreatedDate = value;
            } 
        }
        private DateTime? __CreatedDate;

        [DataMember]
        public DateTime? UpdatedDate
        { 
            get{
                return __UpdatedDate;
            }

            set{
                __UpdatedDate = value;
            } 
        }
        private DateTime? __UpdatedDate;

        /// <summary>
        /// Nullable, so an item can be marked deleted, not deleted, or left unset.
        /// </summary>
        [DataMember]
        public bool? IsDeleted
        { 
            get{
                return __IsDeleted;
            }

            set{
                __IsDeleted = value;
            } 
        }
        private bool? __IsDeleted;

        /// <summary>
        /// NotMapped keeps this and ModifiedProperties out of the table mapping.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
    }
}
