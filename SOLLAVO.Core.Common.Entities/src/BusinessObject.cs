using SOLLAVO.Core.Common.GlobalObjects;
using System;

namespace SOLLAVO.Core.Common.Entities
{
    /// <summary>
    /// Base class for managing business objects.
    /// </summary>
    [Serializable()]
    public class BusinessObject : IMyEntity
    {
        #region IBusinessEntityGlobal Members

        #region Fields

		/// <summary>
		/// Plain backing fields keep the object serializable; both start null until assigned.
		/// </summary>
		private UserInfo _CreatedByUser;
        private string _Key;

		#endregion

        #region Properties

		///<summary>
		/// Gets or sets the UserInfo object who created this entity
		///</summary>
		public UserInfo CreatedByUser {
			// Returns the stored reference, so changes made through it show up on this entity.
			get { return _CreatedByUser; }
			set { _CreatedByUser = value; }
		}

        ///<summary>
        /// Used as the Row Key when this object comes from the group query
        ///</summary>
        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }

        #endregion

        #endregion
    }
}
