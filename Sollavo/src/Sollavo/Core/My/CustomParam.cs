/*
 * Pairs a name with an untyped value, marked for data-contract serialization.
 */
using System;
using System.Runtime.Serialization;

namespace SOLLAVO.Core.My
{
    [DataContract]
    public class CustomParam
    {
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Declared as Object, so any value type or reference can be stored.
        /// </summary>
        [DataMember]
        public Object Value { get; set; }
    }
}
