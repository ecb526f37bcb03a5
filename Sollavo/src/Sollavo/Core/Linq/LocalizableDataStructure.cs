/*
 * Holds a table name, a list of keys, a language-table name and a list of columns; the constructor
 * makes both lists empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace SOLLAVO.Core.Linq
{
    public class LocalizableDataStructure
    {
        public String TableName { get; set; }
        public List<String> Keys { get; set; }
        public String TableLanguageName { get; set; }
        public List<String> Columns { get; set; }

        public LocalizableDataStructure()
        {
            this.Keys = new List<string>();
            this.Columns = new List<string>();
        }
    }
}
