/*
 * Describes the drop-off party: the contact and address fields kept by AdressBase, plus a
 * geolocation. It is built either from raw values or directly from a front-end delivery order.
 */
using System.Linq;
using Newtonsoft.Json;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.JustEatPlugin.Model.Base;

namespace Resto.Front.Api.JustEatPlugin.Model.EstimateDelivery
{
    internal sealed class Delivery : AdressBase
    {
        [JsonProperty("geolocation")]
        public Geolocation Geolocation { get; private set; }

        [JsonConstructor]
        private Delivery(string name, string emailAddress, string phoneNumber, string address, string city, string province, string postalCode, Geolocation geolocation) : base(name, emailAddress, phoneNumber, address, city, province, postalCode)
        {
            Geolocation = geolocation;
        }

        internal static Delivery Create(string name, string emailAddress, string phoneNumber, string address, string city, string province, string postalCode, Geolocation geolocation)
        {
            return new Delivery(name, emailAddress, phoneNumber, address, city, province, postalCode, geolocation);
        }

        /// <summary>
        /// Takes the first guest's name and the client's first email and first phone, each null
        /// when its list is empty. Province and postal code are always empty strings. Client,
        /// Address, Street and City are read without null checks, so they must be present.
        /// </summary>
        internal static Delivery Create(IDeliveryOrder deliveryOrder, Geolocation geoLocation)
        {
            return Create(deliveryOrder.Guests.FirstOrDefault()?.Name, deliveryOrder.Client.Emails.FirstOrDefault()?.Value,
            deliveryOrder.Client.Phones.FirstOrDefault()?.Value, deliveryOrder.Address.Line1, deliveryOrder.Address.Street.City.Name, string.Empty, string.Empty, geoLocation);
        }
    }
}
