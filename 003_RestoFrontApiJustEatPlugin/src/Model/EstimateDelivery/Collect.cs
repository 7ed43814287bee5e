/*
 * Pick-up part of an estimate request, serialized with Newtonsoft.Json. Create copies a collect
 * point's id, contact and address into it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Resto.Front.Api.JustEatPlugin.Model.Base;
using Resto.Front.Api.JustEatPlugin.Model.Points;

namespace Resto.Front.Api.JustEatPlugin.Model.EstimateDelivery
{
    /// <summary>
    /// Pick-up address and contact, taken from a collect point; the coordinates travel as a
    /// Geolocation in longitude, latitude order, as for the delivery.
    /// </summary>
    internal sealed class Collect : AdressBase
    {
        [JsonProperty("collectPointId")]
        public string CollectPointId { get; private set; }

        [JsonProperty("geolocation")]
        public Geolocation Geolocation { get; private set; }

        /// <summary>
        /// The private JSON constructor lets Newtonsoft.Json fill the private setters on reading,
        /// matching parameters to JSON names.
        /// </summary>
        [JsonConstructor]
        private Collect(string collectPointId, string name, string emailAddress, string phoneNumber, string address, string city, string province, string postalCode, Geolocation geolocation) : base(name, emailAddress, phoneNumber, address, city, province, postalCode)
        {
            CollectPointId = collectPointId;

            Geolocation = geolocation;
        }

        /// <summary>
        /// Longitude goes first, then latitude: a point at latitude 45.1 and longitude 7.6 gives
        /// [7.6, 45.1] with type "Point".
        /// </summary>
        internal static Collect Create(CollectPoint point) =>
            new Collect(point.Id, point.Name, point.EmailAddress, point.PhoneNumber, point.Address, point.City, point.Province, point.PostalCode,
                Geolocation.Create(new List<double> { point.Longitude, point.Latitude }, "Point"));
    }
}
