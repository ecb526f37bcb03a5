/*
 * Plain classes that Json.NET fills from GeoNames web service responses in GeoNamesService.
 * Property names keep the lower camel case of the JSON keys. Most values, coordinates and
 * population included, are kept as strings, so callers parse them. GeonameCountry holds its
 * bounding box as doubles and geonameId as an int.
 */
using System.Collections.Generic;

namespace SOLLAVO.Core.Security.BR
{
    /// <summary>
    /// Shared envelope: GeoNamesService reads geonames from children and search responses and
    /// postalcodes from postal code searches. A list stays null when the response lacks its key.
    /// </summary>
    public class GeonameResult
    {
        public int totalResultsCount { get; set; }
        public List<Geoname> geonames { get; set; }
        public List<GeoPostalCode> postalcodes { get; set; } 
    }

    /// <summary>
    /// Envelope for the country info response, whose list is also named geonames but holds
    /// GeonameCountry items.
    /// </summary>
    public class GeonameCountryResult
    {
        public List<GeonameCountry> geonames { get; set; }
    }

    /// <summary>
    /// One postal code match, with administrative codes and names at levels 1 to 3.
    /// </summary>
    public class GeoPostalCode
    {
        public string adminCode1 { get; set; }
        public string adminCode2 { get; set; }
        public string adminCode3 { get; set; }
        public string adminName1 { get; set; } 
        public string adminName2 { get; set; }
        public string adminName3 { get; set; }
        public string lng { get; set; }
        public string lat { get; set; }
        public string placeName { get; set; }
        public string countryCode { get; set; }
        public string postalcode { get; set; }
    }

    /// <summary>
    /// One place from a children or search response; lat, lng and population arrive as text.
    /// </summary>
    public class Geoname
    {
        public string countryId { get; set; }
        public string adminCode1 { get; set; }
        public string adminCode2 { get; set; }
        public string adminCode3 { get; set; }
        public string countryName { get; set; }
        public string fclName { get; set; }
        public string countryCode { get; set; } 
        public string lng { get; set; }
        public string fcodeName { get; set; }
        public string toponymName { get; set; }
        public string fcl { get; set; }
        public string numberOfChildren { get; set; }
        public string name { get; set; }
        public string fcode { get; set; }
        public string geonameId { get; set; }
        public string lat { get; set; }
        public string adminName1 { get; set; } 
        public string population { get; set; }
    }


    public class GeonameCountry
    {
        public string areaInSqKm { get; set; }
        public string capital { get; set; }
        public string continent { get; set; }
        public string continentName { get; set; }
        public string countryCode { get; set; } 
        public string countryName { get; set; }
        public string currencyCode { get; set; }
        public double east { get; set; }
        public string fipsCode { get; set; }
        public int geonameId { get; set; }
        public string isoAlpha3 { get; set; }
        public string isoNumeric { get; set; }
        public string languages { get; set; }
        public double north { get; set; }
        public string population { get; set; }
        public string postalCodeFormat { get; set; }
        public double south { get; set; }
        public double west { get; set; }
    }
}
