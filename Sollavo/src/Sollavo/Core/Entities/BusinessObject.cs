/*
 * Plain entity implementing IMyEntity that holds a string Key and the UserInfo stored as
 * CreatedByUser, both with no logic beyond get and set.
 */
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Common.Entities;
using SOLLAVO.Core.Common.GlobalObjects;

namespace SOLLAVO.Core.Entities
{
    public class BusinessObject : IMyEntity
    {
        private UserInfo _CreatedByUser;
        private string _Key;

        public UserInfo CreatedByUser
        {
            get { return _CreatedByUser; }
            set { _CreatedByUser = value; }
        }

        public string Key
        {
            get { return _Key; }
            set { _Key = value; }
        }
    }
}
