// Stands in for the GeoNames REST API (api.geonames.org) that SOLLAVO.Core.Security.BR.GeoNamesService
// calls: countryInfoJSON answers the countries that .NET knows (RegionInfo of every specific culture),
// childrenJSON, searchJSON and postalCodeSearchJSON answer no places (the stand-in holds no gazetteer).
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace OutsideServices
{
    public static class GeoNames
    {
        public static void Map(WebApplication app)
        {
            app.MapGet("/countryInfoJSON", () => Results.Json(new { geonames = Countries() }));
            app.MapGet("/childrenJSON", () => Results.Json(new { totalResultsCount = 0, geonames = new object[0] }));
            app.MapGet("/searchJSON", () => Results.Json(new { totalResultsCount = 0, geonames = new object[0] }));
            app.MapGet("/postalCodeSearchJSON", () => Results.Json(new { postalcodes = new object[0] }));
        }

        private static object[] Countries()
        {
            return CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                .Select(p => { try { return new RegionInfo(p.Name); } catch (System.ArgumentException) { return null; } })
                .Where(p => p != null && p.TwoLetterISORegionName.Length == 2)
                .GroupBy(p => p.TwoLetterISORegionName).Select(p => p.First())
                .OrderBy(p => p.TwoLetterISORegionName)
                .Select(p => (object)new
                {
                    countryCode = p.TwoLetterISORegionName,
                    countryName = p.EnglishName,
                    isoAlpha3 = p.ThreeLetterISORegionName,
                    currencyCode = p.ISOCurrencySymbol
                }).ToArray();
        }
    }
}
