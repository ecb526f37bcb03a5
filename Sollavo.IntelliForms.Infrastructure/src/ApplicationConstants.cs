using System.Collections.Generic;
using Sollavo.Core.Storage;

namespace Sollavo.IntelliForms.Infrastructure
{
    /// <summary>
    /// The product's year and the years and states it serves.
    /// </summary>
    public static class ApplicationConstants
    {
        /// <summary>
        /// The year of this release: forms, manifests and updates are fetched for it.
        /// </summary>
        public const int ProductYear = StorageConfiguration.ProductYear;

        /// <summary>
        /// The earliest form year whose manifest the updater keeps.
        /// </summary>
        public const int FirstFormYear = 2013;

        /// <summary>
        /// The states (and DC) by postal code, with their names.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, string> StateList = new SortedDictionary<string, string>
        {
            { "AK", "Alaska" }, { "AL", "Alabama" }, { "AR", "Arkansas" }, { "AZ", "Arizona" },
            { "CA", "California" }, { "CO", "Colorado" }, { "CT", "Connecticut" }, { "DC", "District of Columbia" },
            { "DE", "Delaware" }, { "FL", "Florida" }, { "GA", "Georgia" }, { "HI", "Hawaii" },
            { "IA", "Iowa" }, { "ID", "Idaho" }, { "IL", "Illinois" }, { "IN", "Indiana" },
            { "KS", "Kansas" }, { "KY", "Kentucky" }, { "LA", "Louisiana" }, { "MA", "Massachusetts" },
            { "MD", "Maryland" }, { "ME", "Maine" }, { "MI", "Michigan" }, { "MN", "Minnesota" },
            { "MO", "Missouri" }, { "MS", "Mississippi" }, { "MT", "Montana" }, { "NC", "North Carolina" },
            { "ND", "North Dakota" }, { "NE", "Nebraska" }, { "NH", "New Hampshire" }, { "NJ", "New Jersey" },
            { "NM", "New Mexico" }, { "NV", "Nevada" }, { "NY", "New York" }, { "OH", "Ohio" },
            { "OK", "Oklahoma" }, { "OR", "Oregon" }, { "PA", "Pennsylvania" }, { "RI", "Rhode Island" },
            { "SC", "South Carolina" }, { "SD", "South Dakota" }, { "TN", "Tennessee" }, { "TX", "Texas" },
            { "UT", "Utah" }, { "VA", "Virginia" }, { "VT", "Vermont" }, { "WA", "Washington" },
            { "WI", "Wisconsin" }, { "WV", "West Virginia" }, { "WY", "Wyoming" }
        };
    }
}
