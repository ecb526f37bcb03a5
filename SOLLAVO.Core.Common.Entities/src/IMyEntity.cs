using System.Linq;
using SOLLAVO.Core.Common.GlobalObjects;
namespace SOLLAVO.Core.Common.Entities
{
    /// <summary>
    /// Implemented by BusinessObject; Key is only meaningful for rows from grouped queries.
    /// </summary>
    public interface IMyEntity
    {
        /// <summary>
        /// Gets or sets the UserInfo object who created this entity
        /// </summary>
        UserInfo CreatedByUser { get; set; }

        /// <summary>
        /// Used as the Row Key when this object comes from the group query
        /// </summary>
        string Key { get; set; }
    }
}
