using System;

namespace SOLLAVO.Core.Common.GlobalObjects
{
    /// <summary>
    /// Marked serializable so it can travel inside serializable entities such as BusinessObject,
    /// which holds it as CreatedByUser.
    /// </summary>
    [Serializable]
    public class UserInfo
    {
        ///<summary>
        ///Determines if the user info object is deleted
        ///</summary>
        public bool Deleted { get; set; }

        ///<summary>
        ///Get or set the user name 
        ///</summary>
        public string UserName { get; set; }

        ///<summary>
        ///Get or set the first name 
        ///</summary>
        public string FirstName { get; set; }

        ///<summary>
        ///Get or set the last name
        ///</summary>
        public string LastName { get; set; }

        ///<summary>
        ///Get the User picture
        ///</summary>
        public Guid? GuidPicture { get; set; }

        ///<summary>
        ///Get or set the guid user
        ///</summary>
        public Guid? GuidUser { get; set; }

        /// <summary>
        /// Set independently of FirstName and LastName; nothing here composes it from them.
        /// </summary>
        public string DisplayName { get; set; }
    }
}
