/*
 * Holds a location as a list of coordinates plus a type label. Create stores the list as given,
 * without checking its length or the order of its values.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Resto.Front.Api.JustEatPlugin.Model.EstimateDelivery
{
    internal class Geolocation
    {
        [JsonProperty("coordinates")]
        public List<double> Coordinates { get; private set; }

        [JsonProperty("type")]
        public string Type { get; private set; }

        [JsonConstructor]
        private Geolocation(List<double> coordinates, string type)
        {
            Coordinates = coordinates;

            Type = type;
        }

        internal static Geolocation Create(List<double> coordinates, string type) => new Geolocation(coordinates, type);
    }
}
