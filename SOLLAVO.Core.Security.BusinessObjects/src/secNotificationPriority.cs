/*
 * Describes one row of dbo.secNotificationPriority: a named priority identified by a Guid,
 * together with the collection of secNotification rows that refer to it. The entity attribute
 * lists Name as required, while the Name setter here stores any value, null included. The
 * parameterless constructor creates an empty notification set and an empty ModifiedProperties
 * list, and the two-argument constructor runs it first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text;
using SOLLAVO.Core.Common.GlobalObjects;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;
using System.Linq.Dynamic.Core.CustomTypeProviders;
using Newtonsoft.Json;
using System.Runtime.Serialization;


namespace SOLLAVO.Core.Security.BusinessObjects
{

    [Serializable]
    [Table("secNotificationPriority", Schema = "dbo")]
    [EntityInfo(PropertyKeyName = "GuidNotificationPriority", PropertyDefaultText = "Name", RequiredProperties = "Name")]
    [DynamicLinqType]
    [JsonObject(IsReference = true)]
  	[DataContract(IsReference = true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secNotificationPriority : ITrackable, IMyEntity
    {

        #region Primitive Properties
		#pragma warning disable
		/// <summary>
		/// Holds a string for each property and the navigation collection, each equal to its
		/// member's name. A renamed property needs its string changed here by hand.
		/// </summary>
		public struct PropertyNames 
        { 
          	public static readonly string GuidNotificationPriority = "GuidNotificationPriority";
          	public static readonly string Name = "Name";
			public static readonly string secNotifications = "secNotifications";
        }


        #endregion Primitive Properties
		#pragma warning restore

		#region Fields

		private System.Guid __GuidNotificationPriority;
		private System.String __Name;
		#pragma warning restore

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Sets the key and name only for a non-null key. ModifiedProperties and secNotifications
        /// are created by the parameterless constructor, which this one chains to.
        /// </summary>
        public secNotificationPriority(Guid? guidNotificationPriority, string name) : this()
        {
			if (guidNotificationPriority != null)
            {
                this.GuidNotificationPriority = (Guid)guidNotificationPriority;
				this.Name = name;
            }
        }



        #endregion Constructors

        #region Non-Mapped Properties
		/// <summary>
		/// Text form of GuidNotificationPriority, the only part of the key, in the Guid's default
		/// hyphenated form. Guid.Parse in the setter throws on null or malformed text before
		/// anything is assigned.
		/// </summary>
		[NotMapped]
		public string Key
		{
			get
			{
				StringBuilder key = new StringBuilder();
				key.Append(this.GuidNotificationPriority.ToString());
				return key.ToString();
			}
			set
			{
				this.GuidNotificationPriority = Guid.Parse(value);
			}
		}
		/// <summary>
		/// CreatedByUser object to show who user created this record.
		/// </summary>
        [NotMapped]
		public UserInfo CreatedByUser { get; set; }
        #endregion Non-Mapped Properties

        #region ToString
        /// <summary>
        /// Returns the name, or an empty string when the name is null.
        /// </summary>
        public override string ToString()
        {
            return this.Name != null ? this.Name.ToString() : string.Empty;
        }
        #endregion ToString

		#region Parameterized Constructor
			
        /// <summary>
        /// Starts the notification collection as an empty HashSet, so the same secNotification
        /// instance added twice is held only once.
        /// </summary>
        public secNotificationPriority()
        {
			secNotifications = new HashSet<secNotification>();
			ModifiedProperties = new List<string>();
		}
		#endregion Parameterized Constructor


		#region Navigation Properties

        /// <summary>
        /// This side of the link holds no key; each secNotification keeps its own
        /// GuidNotificationPriority. Adding a notification here sets neither its key nor its
        /// priority object. The collection has no DataMember attribute, so DataContractSerializer
        /// leaves it out.
        /// </summary>
        public virtual ICollection<secNotification> secNotifications { get; set; }

		#endregion Navigation Properties

		#region Primitive Properties

        [DataMember]
        public System.Guid GuidNotificationPriority
        {
            get
            {
                return __GuidNotificationPriority;
            }
            set
            {
                __GuidNotificationPriority = value;
            }
        }

        [DataMember]
        public System.String Name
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


        #endregion Primitive Properties

		#region ITrackable Members

		/// <summary>
		/// Entity parent name
		/// </summary>
		public static readonly string EntityName = "secNotificationPriority";


		/// <summary>
		/// EntitySets name
		/// </summary>
		public static readonly string EntitySetName = "secNotificationPriorities";

		/// <summary>
		/// TrackableEntities implementation
		/// </summary>
		[NotMapped]
		public TrackingState TrackingState { get; set; }

		/// <summary>
		/// TrackableEntities & TrackableEntities.EntityFramework Core implementation
		/// </summary>
		[NotMapped]
		public ICollection<string> ModifiedProperties { get; set; }
		#endregion

  }
}
