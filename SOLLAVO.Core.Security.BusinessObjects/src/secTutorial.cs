/*
 * Represents a tutorial row in dbo.secTutorial with a display name, a name key, an optional owning
 * module, audit ids and dates, and a nullable soft-delete flag. A tutorial owns a set of
 * secTutorialItem rows. The parameterless constructor creates that set empty, and the other
 * constructor runs it first. GuidModule and secModule are kept in step by their setters: assigning
 * a module copies its id, and changing the id clears or replaces a loaded module that no longer
 * matches. Key, the two Unix-second timestamps and ToString give the id, dates and name as text or
 * numbers.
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
    /// Reference-preserving JSON and data-contract settings matter here because each item points
    /// back to its tutorial, so an object met a second time is written as a reference instead of
    /// being serialized again.
    /// </summary>
    [Serializable]
    [EntityInfo(PropertyKeyName = nameof(GuidTutorial), PropertyDefaultText = nameof(Name), CreatedByPropertyName = nameof(CreatedBy), UpdatedByPropertyName = nameof(UpdatedBy), CreatedDatePropertyName = nameof(CreatedDate), UpdatedDatePropertyName = nameof(UpdatedDate), DeletedPropertyName = nameof(IsDeleted))]
    [Table("secTutorial", Schema = "dbo")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secTutorial : ITrackable, IMyEntity
    {
        public static readonly string EntityName = "secTutorial";
        public static readonly string EntitySetName = "secTutorials";

        /// <summary>
        /// One string per property, each equal to the property's name, including the secModule and
        /// secTutorialItems navigation properties. They are static readonly, so they cannot be used
        /// where a compile-time constant is required.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string GuidTutorial = "GuidTutorial";
            public static readonly string Name = "Name";
            public static readonly string NameKey = "NameKey";
            public static readonly string GuidModule = "GuidModule";
            public static readonly string CreatedBy = "CreatedBy";
            public static readonly string UpdatedBy = "UpdatedBy";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string UpdatedDate = "UpdatedDate";
            public static readonly string IsDeleted = "IsDeleted";
            public static readonly string secModule = "secModule";
            public static readonly string secTutorialItems = "secTutorialItems";
        }

        /// <summary>
        /// The id and name are assigned only when an id is given. A null id leaves both at their
        /// defaults, so the name argument is ignored. This overload runs the parameterless
        /// constructor's initialisation.
        /// </summary>
        public secTutorial(System.Guid? guidTutorial, string name) : this()
        {
            if (guidTutorial != null)
            {
                this.GuidTutorial = guidTutorial.Value;

                this.Name = name;

            }
        }

        /// <summary>
        /// The getter writes GuidTutorial in Guid's default hyphenated form. The setter parses with
        /// Guid.Parse, which throws on null or malformed text rather than keeping the old id.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
                StringBuilder obj = new StringBuilder();
                obj.Append(GuidTutorial.ToString());
                return obj.ToString();
            }
            set
            {
                GuidTutorial = Guid.Parse(value);
            }
        }
        /// <summary>
        /// UpdatedDate as seconds since the UTC epoch, or null when unset. Kind is ignored in the
        /// subtraction, so local times are counted as if UTC; two days after the epoch gives
        /// 172800.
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
        /// Same conversion for CreatedDate: half a day after the epoch gives 43200, and fractions
        /// of a second are kept in the double.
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
        /// Returns the name, or an empty string when it is null, so callers never receive null.
        /// </summary>
        public override string ToString()
        {
            if(this.Name != null) return this.Name.ToString();
			else return string.Empty;

        }

        /// <summary>
        /// Both the tracking list and the child set start empty. secTutorialItem does not override
        /// Equals or GetHashCode, so this HashSet rejects only a second add of the very same
        /// object, while two distinct items with the same id are both kept.
        /// </summary>
        public secTutorial()
        {
            ModifiedProperties = new List<string>();
                    secTutorialItems = new HashSet<secTutorialItem>();
        }
        
        /// <summary>
        /// Carries no DataMember attribute, so, unlike the DataMember properties, a
        /// DataContractSerializer leaves the items out.
        /// </summary>
        public virtual ICollection<secTutorialItem> secTutorialItems { get; set; }

        [DataMember]
        public virtual secModule secModule
        { 
            get{
                return __secModule;
            }

            // Assigning the module also sets GuidModule to match, and null keeps it. The
            // GuidModule setter is not invoked here.
            set{
                __secModule = value;
                if(value != null) 
                {
                        __GuidModule = value.GuidModule;
                }
            } 
        }
        private secModule __secModule;

        [DataMember]
        public System.Guid GuidTutorial
        { 
            get{
                return __GuidTutorial;
            }

            set{
                __GuidTutorial = value;
            } 
        }
        private System.Guid __GuidTutorial;

        [DataMember]
        public string Name
        { 
            get{
                return __Name;
            }

            set{
                __Name = value;
            } 
        }
        private string __Name;

        [DataMember]
        public string NameKey
        { 
            get{
                return __NameKey;
            }

            set{
                __NameKey = value;
            } 
        }
        private string __NameKey;

        /// <summary>
        /// Null clears the loaded module. With module A loaded, setting B swaps in a new secModule
        /// holding only B, and setting A keeps the existing object. With no module loaded, no
        /// object is created.
        /// </summary>
        [DataMember]
        public Guid? GuidModule
        { 
            get{
                return __GuidModule;
            }

            set{
                __GuidModule = value;
                    if(!value.HasValue) 
                        __secModule = null;
                    else if(__secModule != null && __secModule.GuidModule != value.Value) 
                        __secModule = new secModule { GuidModule = value.Value };
            } 
        }
        private Guid? __GuidModule;

        /// <summary>
        /// Stores the id only; there is no navigation object for the creator, and nothing in this
        /// class fills it or the audit dates.
        /// </summary>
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
        /// Nullable, so null is a third state besides true and false, unlike the non-nullable flag
        /// in secChatGroupUser.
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
