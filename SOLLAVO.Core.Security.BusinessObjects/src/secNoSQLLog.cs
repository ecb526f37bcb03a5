/*
 * Represents one row of dbo.secNoSQLLog: a log entry with a nullable success flag and a message,
 * optionally tied to a business object and to a NoSQL movement. Each foreign key and its
 * navigation are kept in step in both directions. Setting a navigation copies its key, and setting
 * a key clears a navigation or replaces a mismatched one. Key gives GuidNoSQLLog as text, and
 * ToString gives the message or an empty string.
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
    /// The default text named here is Message, the same property that ToString returns.
    /// </summary>
    [Serializable()]
    [EntityInfo(PropertyKeyName = "GuidNoSQLLog", PropertyDefaultText = "Message")]
    [Table("secNoSQLLog", Schema="dbo")]
    [System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqType]
    [Newtonsoft.Json.JsonObject(IsReference = true)]
    [DataContract(IsReference=true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    public class secNoSQLLog : ITrackable, IMyEntity
    {
		private SOLLAVO.Core.Security.BusinessObjects.secBusinessObject __secBusinessObject;
		private SOLLAVO.Core.Security.BusinessObjects.secNoSQLMovement __secNoSQLMovement;
		private System.Guid __GuidNoSQLLog;
		private System.Nullable<System.Guid> __GuidBusinessObject;
		/// <summary>
		/// Both nullable keys are also written by the navigation setters, which assign these fields
		/// directly.
		/// </summary>
		private System.Nullable<System.Guid> __GuidNoSQLMovement;
		private System.Nullable<bool> __Success;
		private string __Message;
		
		/// <summary>
		/// Inicialize una nueva instancia de la clase
		/// </summary>
		/// <param name="guidNoSQLLog">Inserte un valor para la propiedad 'GuidNoSQLLog'</param>
		/// <param name="message">Inserte un valor para la propiedad 'Message'</param>
		public secNoSQLLog(System.Nullable<System.Guid> guidNoSQLLog, string message) : this()
        {
			// When no key is given, the message is not set either. ModifiedProperties is still created
			// on this path.
			if (guidNoSQLLog.HasValue)
            {
				this.GuidNoSQLLog = guidNoSQLLog.Value;
				this.Message = message;
			}
        }
		
		[NotMapped]
        public string Key
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(this.GuidNoSQLLog.ToString());
                return sb.ToString();
            }
            set
            {
                // Guid.Parse rejects null or non-GUID text with an exception, and the previous key
                // is kept.
                this.GuidNoSQLLog = Guid.Parse(value);
            }
        }
		
		[NotMapped]
		public UserInfo CreatedByUser { get; set; }

        public override string ToString()
        {
           
            // A null message gives "" rather than null, so callers can print the result without a
            // null check.
            if (this.Message != null)
                return this.Message.ToString();
            else
				return "";
        }

        /// <summary>
        /// Inicialize una nueva instancia de la clase
        /// </summary>
        public secNoSQLLog()
        {
			// Only the tracking list is created here, since this entity has no child collection to
			// initialise.
			this.ModifiedProperties = new List<string>();
        }

        [DataMember]
		public virtual SOLLAVO.Core.Security.BusinessObjects.secBusinessObject secBusinessObject
		{
			get { return __secBusinessObject; }
			set
			{
				// Storing the object also sets GuidBusinessObject from it, and null keeps that
				// key.
				__secBusinessObject = value;
				if(value != null)
				{
					// Assigns the field rather than the property, so the GuidBusinessObject
					// setter's replacement step is not applied to the object just stored.
					this.__GuidBusinessObject = value.GuidBusinessObject;
				}
			}
		}

        [DataMember]
		public virtual SOLLAVO.Core.Security.BusinessObjects.secNoSQLMovement secNoSQLMovement
		{
			get { return __secNoSQLMovement; }
			set
			{
				// Storing the movement also sets GuidNoSQLMovement from it, and null keeps that
				// key.
				__secNoSQLMovement = value;
				if(value != null)
				{
					this.__GuidNoSQLMovement = value.GuidNoSQLMovement;
				}
			}
		}

        [DataMember]
        public System.Guid GuidNoSQLLog
        {
            get { return __GuidNoSQLLog; }
            set { __GuidNoSQLLog = value; }
        }

        [DataMember]
		public Nullable<System.Guid> GuidBusinessObject
		{
			get { return __GuidBusinessObject; }
			set { 
                __GuidBusinessObject = value;
				if (value == null)
				{
                    this.__secBusinessObject = null;
				}
				else
				{
					// A loaded business object with another key is replaced by a new
					// secBusinessObject holding only the new key. For example, with object X
					// loaded, setting key Y leaves a stub Y. An unloaded navigation stays null.
					if(this.__secBusinessObject != null && this.__secBusinessObject.GuidBusinessObject != value.Value)
					{
						this.__secBusinessObject = new SOLLAVO.Core.Security.BusinessObjects.secBusinessObject{ GuidBusinessObject = value.Value};
					}
				}
			}

		}
		
		[DataMember]
		public Nullable<System.Guid> GuidNoSQLMovement
		{
			get { return __GuidNoSQLMovement; }
			set { 
                __GuidNoSQLMovement = value;
				// Null clears secNoSQLMovement. A different non-null key replaces a loaded
				// movement with a stub carrying just that key.
				if (value == null)
				{
                    this.__secNoSQLMovement = null;
				}
				else
				{
					if(this.__secNoSQLMovement != null && this.__secNoSQLMovement.GuidNoSQLMovement != value.Value)
					{
						this.__secNoSQLMovement = new SOLLAVO.Core.Security.BusinessObjects.secNoSQLMovement{ GuidNoSQLMovement = value.Value};
					}
				}
			}

		}

        /// <summary>
        /// A nullable flag, so null (outcome not recorded) is a third state beside true and false.
        /// </summary>
        [DataMember]
        public Nullable<bool> Success
        {
            get { return __Success; }
            set { __Success = value; }
        }

        [DataMember]
        public string Message
        {
            get { return __Message; }
            set { __Message = value; }
        }

        #region Change-Tracking
		
        [NotMapped]
        public TrackingState TrackingState { get; set; }
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }
       
        #endregion
		
		/// <summary>
		/// Name strings that match the properties one for one, including both navigations.
		/// </summary>
		public struct PropertyNames
        {
			public static readonly string GuidNoSQLLog = "GuidNoSQLLog";
			public static readonly string GuidBusinessObject = "GuidBusinessObject";
			public static readonly string GuidNoSQLMovement = "GuidNoSQLMovement";
			public static readonly string Success = "Success";
			public static readonly string Message = "Message";
			public static readonly string secBusinessObject = "secBusinessObject";
			public static readonly string secNoSQLMovement = "secNoSQLMovement";
        }
		
		public static readonly string EntityName = "secNoSQLLog";
		public static readonly string EntitySetName = "secNoSQLLogs";
    }
}
