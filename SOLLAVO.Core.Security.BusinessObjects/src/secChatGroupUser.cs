/*
 * Holds one membership row that links a user to a chat group, mapped to the dbo.secChatGroupUser
 * table, with an owner flag, a soft-delete flag and a creation date. Each nullable id is kept in
 * step with its navigation object by the paired setters. Assigning a group or user copies its id
 * in, while changing an id clears or replaces a loaded object whose id no longer matches. Key
 * exposes the primary id as text, and _CreatedDateTS turns the creation date into Unix seconds.
 * TrackingState and ModifiedProperties carry change-tracking state and are not mapped to columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Text;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using SOLLAVO.Core.Common.GlobalObjects;
using Newtonsoft.Json;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using System.Runtime.Serialization;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// Both JSON and data-contract serialization are set to preserve object references, so an
    /// object reached more than once in a graph is written once and referred to afterwards.
    /// </summary>
    [Serializable]
    [EntityInfo(PropertyKeyName = nameof(GuidChatGroupUser), RequiredProperties = nameof(IsDeleted) + "," + nameof(IsOwner), CreatedDatePropertyName = nameof(CreatedDate), DeletedPropertyName = nameof(IsDeleted))]
    [Table("secChatGroupUser", Schema = "dbo")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secChatGroupUser : ITrackable, IMyEntity
    {
        public static readonly string EntityName = "secChatGroupUser";
        public static readonly string EntitySetName = "secChatGroupUsers";

        /// <summary>
        /// Holds each property name as a string equal to the property's own name, navigation
        /// properties included. The fields are static readonly rather than const, so they cannot be
        /// used as attribute arguments or case labels.
        /// </summary>
        public struct PropertyNames
        {
            public static readonly string GuidChatGroupUser = "GuidChatGroupUser";
            public static readonly string GuidUser = "GuidUser";
            public static readonly string GuidChatGroup = "GuidChatGroup";
            public static readonly string CreatedDate = "CreatedDate";
            public static readonly string IsDeleted = "IsDeleted";
            public static readonly string IsOwner = "IsOwner";
            public static readonly string secChatGroup = "secChatGroup";
            public static readonly string secUser = "secUser";
        }

        /// <summary>
        /// Round-trips the primary id as text. The getter gives Guid.ToString's default hyphenated
        /// form, and the setter parses it back with Guid.Parse, which throws on null or malformed
        /// input instead of keeping the old id.
        /// </summary>
        [NotMapped]
        public string Key
        {
            get
            {
                StringBuilder obj = new StringBuilder();
                obj.Append(GuidChatGroupUser.ToString());
                return obj.ToString();
            }
            set
            {
                GuidChatGroupUser = Guid.Parse(value);
            }
        }

        /// <summary>
        /// Seconds since the UTC epoch as a double that keeps fractions, or null when no creation
        /// date is set. DateTime subtraction compares ticks and ignores Kind, so a local-time value
        /// is counted as if it were UTC. For example, a day and a half after the epoch gives
        /// 129600, and an earlier date gives a negative number.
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
        /// Falls back to object.ToString, so it returns the full type name rather than any field
        /// value.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// The only constructor here; it starts ModifiedProperties as an empty list, so a freshly
        /// created instance never has it null.
        /// </summary>
        public secChatGroupUser()
        {
            ModifiedProperties = new List<string>();
        }

        [DataMember]
        public virtual secChatGroup secChatGroup
        {
            get
            {
                return __secChatGroup;
            }

            // Assigning the group also sets GuidChatGroup to match, and assigning null keeps it.
            // The backing field is written directly, so the GuidChatGroup setter's stub logic does
            // not run here.
            set
            {
                __secChatGroup = value;
                if (value != null)
                {
                    __GuidChatGroup = value.GuidChatGroup;
                }
            }
        }
        private secChatGroup __secChatGroup;

        [DataMember]
        public virtual secUser secUser
        {
            get
            {
                return __secUser;
            }

            // Assigning the user also sets GuidUser to match, and assigning null keeps it. As
            // with the group, the GuidUser setter is bypassed.
            set
            {
                __secUser = value;
                if (value != null)
                {
                    __GuidUser = value.GuidUser;
                }
            }
        }
        private secUser __secUser;

        [DataMember]
        public System.Guid GuidChatGroupUser
        {
            get
            {
                return __GuidChatGroupUser;
            }

            set
            {
                __GuidChatGroupUser = value;
            }
        }
        private System.Guid __GuidChatGroupUser;

        /// <summary>
        /// Clearing the id drops the loaded user. A new id that differs from the loaded user's
        /// replaces it with a new secUser carrying only that id. If no user is loaded, none is
        /// created, and setting the id the loaded user already has leaves that object in place.
        /// </summary>
        [DataMember]
        public Guid? GuidUser
        {
            get
            {
                return __GuidUser;
            }

            set
            {
                __GuidUser = value;
                if (!value.HasValue)
                    __secUser = null;
                else if (__secUser != null && __secUser.GuidUser != value.Value)
                    __secUser = new secUser { GuidUser = value.Value };
            }
        }
        private Guid? __GuidUser;

        /// <summary>
        /// Same rules as GuidUser: with group G loaded, setting H swaps in a new secChatGroup
        /// holding only H, setting G keeps the object, and null clears it.
        /// </summary>
        [DataMember]
        public Guid? GuidChatGroup
        {
            get
            {
                return __GuidChatGroup;
            }

            set
            {
                __GuidChatGroup = value;
                if (!value.HasValue)
                    __secChatGroup = null;
                else if (__secChatGroup != null && __secChatGroup.GuidChatGroup != value.Value)
                    __secChatGroup = new secChatGroup { GuidChatGroup = value.Value };
            }
        }
        private Guid? __GuidChatGroup;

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
        private DateTime? __CreatedDate;

        /// <summary>
        /// Not nullable here, so an unset flag reads false; the entity metadata lists it and
        /// IsOwner as required properties.
        /// </summary>
        [DataMember]
        public bool IsDeleted
        {
            get
            {
                return __IsDeleted;
            }

            set
            {
                __IsDeleted = value;
            }
        }
        private bool __IsDeleted;

        [DataMember]
        public bool IsOwner
        {
            get
            {
                return __IsOwner;
            }

            set
            {
                __IsOwner = value;
            }
        }
        private bool __IsOwner;

        /// <summary>
        /// Excluded from the table mapping by NotMapped, as is ModifiedProperties below.
        /// </summary>
        [NotMapped]
        public TrackingState TrackingState { get; set; }

        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
    }
}
