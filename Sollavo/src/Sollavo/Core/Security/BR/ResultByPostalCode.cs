/*
 * Holds one postal code lookup result: a country record, the code itself, and longitude and
 * latitude kept as strings.
 */
using System;

namespace SOLLAVO.Core.Security.BR
{
    public class ResultByPostalCode
    {
        public SOLLAVO.Core.Security.BusinessObjects.secGeoCountry GeoCountry { get; set; }
        public String PostalCode { get; set; }
        public String Lng { get; set; }
        public String Lat { get; set; }
    }
}
