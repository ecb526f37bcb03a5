/*
 * Serializable container for basic entity metadata. Only the recycle flags and the creator display
 * name are exposed, each through a plain pass-through property with no validation. The remaining
 * private fields hold state, creator and date data with no accessor in this class.
 */
using System;

namespace SOLLAVO.Core.Entities.Base
{
    /// <summary>
    /// With this attribute, binary-style serializers copy every field, including the private ones
    /// below, so renaming or retyping a field changes the serialized shape.
    /// </summary>
    [Serializable()]
    public class EntityInfoBasicData
    {
        private string _key;
        public bool IsRecicled
        {
            get
            {
                return _IsRecicled;
            }
            set
            {
                _IsRecicled = value;
            }
        }

        public bool IsRecyclable
        {
            get
            {
                return _IsRecyclable;
            }
            set
            {
                _IsRecyclable = value;
            }
        }


        private State _ObjectState;


        private bool _IsRecyclable;

        private bool _IsRecicled;
        private int _CreatedByIdUser;
        private string _CreatedByDisplayName;
        private DateTime _LastModificationDate;
        private DateTime _CreatedDate;
        private bool _IsDeleted;
        public string CreatedByDisplayName
        {
            get
            {
                return _CreatedByDisplayName;
            }
            set
            {
                _CreatedByDisplayName = value;
            }
        }
    }
}
