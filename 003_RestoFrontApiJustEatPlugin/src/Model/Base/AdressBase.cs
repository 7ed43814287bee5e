/*
 * Shared JSON shape for the contact and address parts of delivery messages: name, email, phone,
 * street address, city, province and postal code. Properties are set only through the protected
 * constructor, which Json.NET calls by matching parameter names to JSON properties, so derived
 * types must forward all seven values.
 */
using Newtonsoft.Json;

namespace Resto.Front.Api.JustEatPlugin.Model.Base
{
	internal abstract class AdressBase
	{
		[JsonProperty("name")]
		public string Name { get; private set; }

		[JsonProperty("emailAddress")]
		public string EmailAddress { get; private set; }

		[JsonProperty("phoneNumber")]
		public string PhoneNumber { get; private set; }

		[JsonProperty("address")]
		public string Address { get; private set; }

		[JsonProperty("city")]
		public string City { get; private set; }

		[JsonProperty("province")]
		public string Province { get; private set; }

		[JsonProperty("postalCode")]
		public string PostalCode { get; private set; }

		[JsonConstructor]
		protected AdressBase(string name, string emailAddress, string phoneNumber, string address, string city, string province, string postalCode)
		{
			Name = name;
			EmailAddress = emailAddress;
			PhoneNumber = phoneNumber;
			Address = address;
			City = city;
			Province = province;
			PostalCode = postalCode;
		}
	}
}
