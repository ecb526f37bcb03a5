/*
 * Event arguments carrying the name of a changed property, kept in a private backing field behind
 * a read-write property.
 */
using System;
using System.Linq.Dynamic.Core;
using SOLLAVO.Core.Common.Entities;
using Newtonsoft.Json;

namespace SOLLAVO.Core.Entities
{
    [Serializable]
    public class PropertyChangedEventArgs : EventArgs
    {
        string _PropertyName;
        public string PropertyName { get { return _PropertyName; } set { _PropertyName = value; } }
    }
}
