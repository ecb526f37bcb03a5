/*
 * Base for serializable entities that keep a change state and a list of changed property names.
 * PropertyChange records each change by name and, when _EnableObjectState is on, moves an
 * Unchanged object to Modified. Object_PropertyChanged moves any object not marked Added to
 * Modified. The results are read back through _ObjectState and _ChangedProperties.
 */
using SOLLAVO.Core.Common.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace SOLLAVO.Core.Entities.Base
{
    [Serializable]
    public abstract class EntityInfoBase : IEntityInfo
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected State __ObjectState;
        protected PropertyChangedEventArgs _PropertyChangedEventArgs;
        protected List<string> __UnChangedProperties;
        protected List<string> __ChangedProperties;

        protected bool _EnableObjectState;
        protected bool _EnablePropertyState;

        protected bool UseUniqueKey
        {
            get { return true; }
        }
        protected bool UseEncyptedKey
        {
            get { return true; }
        }

        EntityInfoBasicData _BasicData;

        /// <summary>
        /// Unlike PropertyChange, this ignores _EnableObjectState, and every state other than Added
        /// becomes Modified.
        /// </summary>
        protected void Object_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (__ObjectState != State.Added)
            {
                __ObjectState = State.Modified;
            }
        }

        public virtual List<string> _UnChangedProperties
        {
            get
            {
                return new List<string>();
            }
        }

        protected void PropertyChange(PropertyChangedEventArgs e)
        {
            if (__ChangedProperties == null)
            { __ChangedProperties = new List<string>(); }

            // Names are appended without a duplicate check, so changing one property twice lists
            // it twice.
            __ChangedProperties.Add(e.PropertyName);

            _UnChangedProperties.Remove(e.PropertyName);

            if (_EnableObjectState && __ObjectState == State.Unchanged)
            {
                __ObjectState = State.Modified;
            }
        }

        public State _ObjectState
        {
            get
            {
                return __ObjectState;
            }
        }

        public List<string> _ChangedProperties
        {
            get
            {
                // Created lazily so readers never get null, even before any change is recorded.
                if (__ChangedProperties == null)
                {
                    __ChangedProperties = new List<string>();
                }
                return __ChangedProperties;
            }
        }

        public void PrepareForExample()
        {
            // Sets only _EnablePropertyState; object-state tracking in PropertyChange still
            // depends on _EnableObjectState.
            _EnablePropertyState = true;
        }

        public EntityInfoBasicData BasicData
        {
            get { return _BasicData; }
            set { _BasicData = value; }
        }
    }
}
