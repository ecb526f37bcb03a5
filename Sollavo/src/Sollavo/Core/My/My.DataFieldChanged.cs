/*
 * Serializable record of changed data fields. DataChanged keeps a list that XmlSerializer writes
 * as "Values", with one "Value" element per field; each field's type and name become attributes,
 * and its value and display value become child elements.
 */
using System;
using System.Collections.Generic;
using SOLLAVO.Core.My;

namespace SOLLAVO.Core.My
{
    [Serializable]
    public class DataFieldChanged
    {
        [System.Xml.Serialization.XmlAttribute]
        public string pType { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public string pName { get; set; }
        public string pValue { get; set; }
        public string pDisplayValue { get; set; }
    }

    [Serializable]
    public class DataChanged
    {
        public DataChanged()
        {
            this.Values = new List<DataFieldChanged>();
        }

        [System.Xml.Serialization.XmlArray("Values")]
        [System.Xml.Serialization.XmlArrayItem("Value", typeof(DataFieldChanged))]
        public List<DataFieldChanged> Values { get; set; }
    }
}
