/*
 * Holds a state's title, a non-nullable Guid key and a style class name, beside a reference to a
 * secWFState object.
 */
using SOLLAVO.Core.Security.BusinessObjects;
using System;

namespace SOLLAVO.Core.Security.BusinessObjects
{
    public class WFState
    {
        public string Title { get; set; }
        public Guid GuidState { get; set; }
        public string ClassStyle { get; set; }

        public secWFState ObjState { get; set; }
    }
}
