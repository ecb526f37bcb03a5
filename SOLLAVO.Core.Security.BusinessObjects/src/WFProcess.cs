/*
 * Plain data holders form a three-level tree: a process holds a list of activities, and each
 * activity holds a list of activity users. The constructors create these lists empty, so a new
 * object can be filled with Add without a null check. No code here sorts by Order, sets Completed
 * or CompletedDate, or keeps the flat fields in step with the objects held in the Obj properties.
 */
using System;
using System.Collections.Generic;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    public class WFProcess
    {
        public secWFProcess ObjProcess { get; set; }

        public WFProcess()
        {
            // Only construction guarantees a non-null list, because the setter below still accepts
            // null.
            Activities = new List<WFActivity>();
        }

     
        public WFState CurrentState { get; set; }

        public string Title { get; set; }

        public Guid? GuidProcess { get; set; }
        public bool Completed { get; set; }
        public List<WFActivity> Activities { get; set; }
    }

    public class WFActivity
    {
        public WFActivity()
        {
            ActivityUsers = new List<WFActivityUser>();
        }
        public Guid? GuidActivity { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Order is only stored; the Activities list keeps insertion order and nothing here sorts
        /// it.
        /// </summary>
        public int Order { get; set; }
        public DateTime? CompletedDate { get; set; }
        public bool Completed { get; set; }
        public List<WFActivityUser> ActivityUsers { get; set; }

        public string ActivityType { get; set; }

        public secWFActivity ObjActivity { get; set; }
    }

    public class WFActivityUser
    {
        public WFActivityUser()
        {
            DynamicUsers = new List<secUser>();
            // Both lists start empty, so a user entry can be filled without checking for null
            // first.
            Emails = new List<string>();
        }
        public bool IsDynamicGroup { get; set; }
        public List<string> Emails { get; set; }
        public List<secUser> DynamicUsers { get; set; }
        public bool Decision { get; set; }
        public string Comments { get; set; }
        public Guid? ItemGuid { get; set; }
        public string ItemSafeKey { get; set; }
        public Guid? GuidActivityUserLog { get; set; }
        public Guid? GuidActivityUser { get; set; }
        public Guid? GuidUser { get; set; }
        public DateTime? CompletedDate { get; set; }
        public bool Completed { get; set; }
        public secUser User { get; set; }
        public int Order { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// Nothing copies values between this reference and the fields above, so each side is set
        /// separately.
        /// </summary>
        public secWFActivityUser ObjActivityUSer { get; set; }

    }
}
