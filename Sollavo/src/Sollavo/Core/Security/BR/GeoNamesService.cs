/*
 * Queries the GeoNames web service over plain HTTP and turns each JSON reply into a list. Every
 * method builds its query string by concatenation, adding the account name from
 * GetUserNameGeonames. It then sends a synchronous GET, reads the whole body as UTF-8 and
 * deserializes it with Json.NET. A non-success HTTP status makes GetResponse throw WebException,
 * and none of the methods catch it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace SOLLAVO.Core.Security.BR
{
    public class GeoNamesService
    {
        public List<Geoname> GetChilds(int geonameId)
        {
            string resultString = null;
            // style=full requests the complete record for each child of the given geonameId.
            using (Stream stream = ((HttpWebRequest)WebRequest.Create("http://api.geonames.org/childrenJSON?style=full&geonameId=" + geonameId.ToString() + "&username=" + this.GetUserNameGeonames())).GetResponse().GetResponseStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                resultString = reader.ReadToEnd();
            }
            return JsonConvert.DeserializeObject<GeonameResult>(resultString).geonames;
        }

        public List<Geoname> Search(string name, string adminCode1, string adminCode2, string countryCode)
        {
            string resultString = null;
            // Arguments are appended as given, without URL encoding; a null or empty argument
            // still sends its parameter, with no value.
            using (Stream stream = ((HttpWebRequest)WebRequest.Create("http://api.geonames.org/searchJSON?country=" + countryCode + "&adminCode1=" + adminCode1 + "&adminCode2=" + adminCode2 + "&q=" + name + "&username=" + this.GetUserNameGeonames())).GetResponse().GetResponseStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                resultString = reader.ReadToEnd();
            }
            return JsonConvert.DeserializeObject<GeonameResult>(resultString).geonames;
        }


        public List<GeoPostalCode> GetByZipCodes(string zipCode, string countryCode)
        {
            string resultString = null;
            // maxRows=500 caps the number of postal code matches returned in one call.
            using (Stream stream = ((HttpWebRequest)WebRequest.Create("http://api.geonames.org/postalCodeSearchJSON?postalcode=" + zipCode + "&countryCode=" + countryCode + "&maxRows=500&username=" + this.GetUserNameGeonames())).GetResponse().GetResponseStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                resultString = reader.ReadToEnd();
            }
            return JsonConvert.DeserializeObject<GeonameResult>(resultString).postalcodes;
        }

        /// <summary>
        /// Reads the username-geonames setting of the SOLLAVOCoreSecurity module; every request
        /// sends the result as its username parameter.
        /// </summary>
        public string GetUserNameGeonames()
        {
            return (String)SOLLAVO.Core.Configuration.ModuleAppSettings.GetValue("username-geonames", "SOLLAVOCoreSecurity", "String", "YOUR_GEONAMES_USERNAME", false);
        }

        public List<GeonameCountry> GetCountries()
        {
            string resultString = null;
            // Returns every country in one call; only the username is sent.
            using (Stream stream = ((HttpWebRequest)WebRequest.Create("http://api.geonames.org/countryInfoJSON?username=" + this.GetUserNameGeonames())).GetResponse().GetResponseStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                resultString = reader.ReadToEnd();
            }
            return JsonConvert.DeserializeObject<GeonameCountryResult>(resultString).geonames;
        }

        public List<Geoname> GetCities(string adminCode1)
        {
            string resultString = null;
            // Filters children by adminCode1 alone, with no geonameId or country.
            using (Stream stream = ((HttpWebRequest)WebRequest.Create("http://api.geonames.org/childrenJSON?style=full&adminCode1=" + adminCode1 + "&username=" + this.GetUserNameGeonames())).GetResponse().GetResponseStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                resultString = reader.ReadToEnd();
            }
            return JsonConvert.DeserializeObject<GeonameResult>(resultString).geonames;
        }
    
    }
}
