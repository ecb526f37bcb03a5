using System.Collections.Generic;
using System.Web;

namespace SOLLAVO.Core.Geo
{
    /// <summary>
    /// Esta es la clase que un objeto cliente lo devuelve para obtener la ruta
    /// </summary>
    public class GeoData
    {
        public string Title { get; set; }
        public string Id { get; set; }
        public GeoData() {
            Locations = new List<Location>();
            Routes = new List<Route>();
        }
        public List<Route> Routes { get; set; }
        public List<Location> Locations { get; set; }
        public void AddLocation(string lat, string lon) {
            Location loc = new Location() { Lat = lat, Lon = lon };
            this.Locations.Add(loc);
        }
        public void AddRoute(Route route) {
            this.Routes.Add(route);
        }
    }


}
