/*
 * Contract for entities recording nullable creation and last-change times and the Guid ids of the
 * users involved.
 */
using System;

namespace SOLLAVO.Core.Common.Entities
{
    public interface IEntityCreatedModified
    {
        DateTime? DateTimeCreated { get; set; }
        DateTime? DateTimeLastChanged { get; set; }
        Guid? IdUserCreated { get; set; }
        Guid? IdUserLastChanged { get; set; }
    }
}
