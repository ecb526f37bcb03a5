/*
 * Holds display texts for one item: a name, plural name, placeholder, and short and long
 * descriptions. These are tagged with module, entity and property keys and an optional owning
 * company id. It has no logic, and every member is a plain settable property with no validation,
 * so any of them may be null.
 */
using System;
using SOLLAVO.Core.Security.BusinessObjects;
using SOLLAVO.Core.Security.BR;
using SOLLAVO.Core.Cache;
using System.Data.Common;
using SOLLAVO.Core.Globals;
using System.Web;
using LinqKit;
using SOLLAVO.Core.My;
using System.Security;

namespace SOLLAVO.Core.Globalization
{
    /// <summary>
    /// Summary description for UITexts
    /// </summary>
    public class UITexts
    {
        public string PropertyName { get; set; }
        public string ModuleKey { get; set; }
        public string EntityKey { get; set; }
        public string Name { get; set; }
        public Guid? OwnerCompany { get; set; }
        public string PlaceHolder { get; set; }
        public string PluralName { get; set; }
        public string ShortDescription { get; set; }
        public string LongDescription { get; set; }
    }
}
