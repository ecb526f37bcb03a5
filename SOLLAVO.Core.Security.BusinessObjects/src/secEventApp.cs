/*
 * Holds one event-app record as a persisted, serializable entity keyed by a Guid, with a nullable
 * module key paired with a loaded module object. The paired setters keep the two in step:
 * assigning a module copies its key, and changing or clearing the key replaces or drops the loaded
 * module. Both constructors run the parameterless one, which creates the notify collection and the
 * change list. Computed members give the key as a string, the audit dates as Unix seconds and
 * NameKey as display text.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using System.Runtime.Serialization;

using SOLLAVO.Core.Common.GlobalObjects;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.Entities.Metadata;



namespace SOLLAVO.Core.Security.BusinessObjects
{
    /// <summary>
    /// IsReference on both the data contract and the JSON object makes each serializer write an
    /// instance once and refer back to it after that, so a graph that reaches the same object twice
    /// through navigations neither recurses nor duplicates it.
    /// </summary>
    [Serializable]
       
    [DataContract(IsReference = true, Namespace="http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]

    [JsonObject(IsReference = true)]

    [EntityInfoAttribute(PropertyKeyName = "GuidEventApp", PropertyDefaultText = "NameKey",
        CreatedDatePropertyName="CreatedDate", UpdatedDatePropertyName="UpdatedDate")]


    [Table("secEventApp", Schema = "dbo")]
    [System.Linq.Dynamic.Core.CustomTypeProviders.DynamicLinqType]

    public class secEventApp : ITrackable, IMyEntity
    {

        /// <summary>
        /// Each value equals the name of the member it is called after, navigations included, so a
        /// property can be named through a shared constant; renaming a property means updating its
        /// entry here as well.
        /// </summary>
        public struct PropertyNames
        {
                public static readonly string GuidEventApp = "GuidEventApp";
                public static readonly string GuidModule = "GuidModule";
                public static readonly string NameKey = "NameKey";
                public static readonly string Name = "Name";
                public static readonly string Bytes = "Bytes";
                public static readonly string CreatedDate = "CreatedDate";
                public static readonly string UpdatedDate = "UpdatedDate";
                public static readonly string secModule = "secModule";
                public static readonly string secEventNotifies = "secEventNotifies";

        }; // PropertyNames

        public static readonly string EntityName = "secEventApp";
        public static readonly string EntitySetName = "secEventApps";



        /// <summary>
        /// Sets the key and NameKey only when guidEventApp has a value. The collections and change
        /// list are initialized by the parameterless constructor, which this overload chains to.
        /// </summary>
        public secEventApp(Guid? guidEventApp, string nameKey) : this()
        {
           // Example: new secEventApp(null, "x") leaves GuidEventApp as Guid.Empty and NameKey
           // null, so ToString() then returns an empty string.
           if(guidEventApp.HasValue)
           {
	           GuidEventApp = guidEventApp.Value;
	           NameKey = nameKey;

           }
         
        }

        
        
        /// <summary>
        /// The string key is the Guid in its default hyphenated form, 36 characters long. Setting
        /// it goes through Guid.Parse and then the GuidEventApp setter, so a malformed string
        /// throws FormatException and null throws ArgumentNullException before anything changes.
        /// </summary>
        [NotMapped]
        public string Key
        {
           get
           {
             StringBuilder key = new StringBuilder();
	         key.Append(GuidEventApp.ToString());
	         return key.ToString();
           }
           set
           {
             GuidEventApp = Guid.Parse(value);
           }
        }
        
        
        /// <summary>
        /// Seconds since the Unix epoch, with the fraction kept: a value one and a half days after
        /// the epoch gives 129600, and earlier values give negative numbers. DateTime subtraction
        /// uses ticks only and ignores Kind, so a local or unspecified value is measured as if it
        /// were UTC.
        /// </summary>
        [NotMapped]
        public double? _UpdatedDateTS
		{
			get
			{
			  if(UpdatedDate.HasValue)
			    {
				return (UpdatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			    }
			  else 
			    {
				return null;
			    }
			}
		}
		
		/// <summary>
		/// Same conversion as _UpdatedDateTS, applied to CreatedDate; null stays null rather than
		/// becoming zero.
		/// </summary>
		[NotMapped]
		public double? _CreatedDateTS
		{
			get
			{
			  if(CreatedDate.HasValue)
			    {
				return (CreatedDate.Value - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			    }
			  else 
			    {
				return null;
			    }
			}
		}

        [NotMapped]
        public UserInfo CreatedByUser {get; set; } // Created by User Info
        
		/// <summary>
		/// Returns NameKey, the property EntityInfoAttribute names as default text, and maps null
		/// to an empty string so callers never receive null.
		/// </summary>
		public override string ToString() 
        {
			if (NameKey != null)
               return NameKey.ToString();
           else
               return string.Empty;
        }

        /// <summary>
        /// Both constructors reach this one, so ModifiedProperties and secEventNotifies start
        /// non-null and empty on each instance built through them.
        /// </summary>
        public secEventApp()
        {
        
            this.ModifiedProperties  = new List<string>();
              
            this.secEventNotifies = new HashSet<secEventNotify>();
        }

        
        public virtual ICollection<secEventNotify> secEventNotifies { get; set; }



        private secModule __secModule;

        /// <summary>
        /// Assigning the module copies its GuidModule into the key field, or keeps the key for
        /// null, without running the GuidModule setter.
        /// </summary>
        [DataMember]
        public virtual secModule secModule
        { 
             get { return __secModule; }
             set
             {
                 __secModule = value;
                  if (value != null)
                  {
                      __GuidModule = value.GuidModule;
                  }
                
             }
             
        }



		
			

	        private Guid __GuidEventApp;

	        [DataMember]
	        public Guid GuidEventApp
	        {
	            get
	            {
                    return __GuidEventApp;
	            }
	            set
	            {
	                __GuidEventApp = value;	            }
	        }



		
			

	        private Guid? __GuidModule;

	        [DataMember]
	        public Guid? GuidModule
	        {
	            get
	            {
                    return __GuidModule;
	            }
	            set
	            {
	                // The key is stored first, then the loaded module is reconciled: null drops
	                // it, a loaded module with a different GuidModule is swapped for a new one
	                // carrying only the new key, and a matching or absent module is left as is.
	                // Example: with module K1 loaded, setting K2 yields a fresh module whose only
	                // set value is K2.
	                __GuidModule = value;
	                if(!value.HasValue)
                    {
                        __secModule = null;
                    }
                    else
                    {
                        // With no module loaded nothing is created, so secModule stays null until
                        // it is assigned.
                        if (__secModule != null && __secModule.GuidModule != value.Value)
                        {
                            __secModule = new secModule()
                            {
                                GuidModule = value.Value
                            };
                        }
                    }	            }
	        }



		
			

	        private string __NameKey;

	        [DataMember]
	        public string NameKey
	        {
	            get
	            {
                    return __NameKey;
	            }
	            set
	            {
	                __NameKey = value;	            }
	        }



		
			

	        private string __Name;

	        [DataMember]
	        public string Name
	        {
	            get
	            {
                    return __Name;
	            }
	            set
	            {
	                __Name = value;	            }
	        }



		
			

	        private int? __Bytes;

	        [DataMember]
	        public int? Bytes
	        {
	            get
	            {
                    return __Bytes;
	            }
	            set
	            {
	                __Bytes = value;	            }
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
	                __CreatedDate = value;	            }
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
	                __UpdatedDate = value;	            }
	        }




 
        [NotMapped]
        public TrackingState TrackingState { get;  set; }

        /// <summary>
        /// Not mapped and starts as an empty list; none of the setters in this class append to it.
        /// </summary>
        [NotMapped]
        public ICollection<string> ModifiedProperties { get; set; }

    
    }


    

}
