/*
 * Contract for entities carrying a TrackingState and the names of their modified properties.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace SOLLAVO.Core.Common.Entities
{
    public interface ITrackable
    {
        TrackingState TrackingState { get; set; }

        ICollection<string> ModifiedProperties { get; set; } 
    }
}
