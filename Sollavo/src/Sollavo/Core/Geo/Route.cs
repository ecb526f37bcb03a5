/*
 * An ordered list of Locations. The constructor creates the empty list that AddLocation appends
 * to, and AddLocation builds each point from latitude and longitude strings.
 */
using System.Collections.Generic;
using System.Web;

namespace SOLLAVO.Core.Geo
{
    public class Route
    {
        public void AddLocation(string lat, string lon) {
            Location loc = new Location();
            loc.Lat = lat;
            loc.Lon = lon;
            this.Locations.Add(loc);
        }
        public Route()
        {
            this.Locations = new List<Location>();

        }
        public List<Location> Locations { get; set; }
    }
}
