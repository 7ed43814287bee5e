/*
 * Describes a collect point: the contact and address fields passed to AdressBase, plus an id,
 * coordinates, time zone, tenant id, short name, country code, location remarks and courier
 * region. It is read-only after construction, and lists of collect points come wrapped in Point.
 */
using Newtonsoft.Json;
using Resto.Front.Api.JustEatPlugin.Model.Base;

namespace Resto.Front.Api.JustEatPlugin.Model.Points
{
    internal sealed class CollectPoint : AdressBase
    {
        [JsonProperty("id")]
        public string Id { get; private set; }

        /// <summary>
        /// Latitude and longitude are separate doubles here, whereas the delivery side carries its
        /// location as a Geolocation coordinate list.
        /// </summary>
        [JsonProperty("latitude")]
        public double Latitude { get; private set; }

        [JsonProperty("longitude")]
        public double Longitude { get; private set; }

        [JsonProperty("timeZone")]
        public string TimeZone { get; private set; }

        [JsonProperty("tenantId")]
        public string TenantId { get; private set; }

        [JsonProperty("shortName")]
        public string ShortName { get; private set; }

        [JsonProperty("countryCode")]
        public string CountryCode { get; private set; }

        [JsonProperty("locationRemarks")]
        public string LocationRemarks { get; private set; }

        [JsonProperty("courierRegion")]
        public string CourierRegion { get; private set; }

        /// <summary>
        /// The seven address fields sit between id and latitude and go to the base constructor in
        /// the same order. Newtonsoft matches all sixteen parameters by name, but Create callers
        /// pass them by position, so swapping two strings, or latitude and longitude, still
        /// compiles without error.
        /// </summary>
        [JsonConstructor]
        private CollectPoint(string id, string name, string emailAddress, string phoneNumber, string address, string city, string province, string postalCode, double latitude,
            double longitude, string timeZone, string tenantId, string shortName, string countryCode, string locationRemarks, string courierRegion) : base(name, emailAddress, phoneNumber,
            address, city, province, postalCode)
        {
            Id = id;

            Latitude = latitude;

            Longitude = longitude;

            TimeZone = timeZone;

            TenantId = tenantId;

            ShortName = shortName;

            CountryCode = countryCode;

            LocationRemarks = locationRemarks;

            CourierRegion = courierRegion;
        }

        internal static CollectPoint Create(string id, string name, string emailAddress, string phoneNumber, string address, string city, string province, string postalCode, double latitude,
            double longitude, string timeZone, string tenantId, string shortName, string countryCode, string locationRemarks, string courierRegion) =>
            new CollectPoint(id, name, emailAddress, phoneNumber, address, city, province, postalCode, latitude, longitude, timeZone, tenantId, shortName, countryCode, locationRemarks, courierRegion);
    }
}
