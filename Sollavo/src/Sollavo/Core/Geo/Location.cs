/*
 * A map point held as strings: latitude, longitude and display data (title, description, image,
 * link), plus an identifier and a type key.
 */
using System.Web;

namespace SOLLAVO.Core.Geo
{
    public class Location
    {
        public string Lat { get; set; }
        public string Lon { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public string Link { get; set; }
        public string Id { get; set; }
        public string TypeKey { get; set; }
    }
}
