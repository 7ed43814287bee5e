/*
 * Holds whether a delivery is a return; built either by Create or by Json.NET through the private
 * constructor.
 */
using Newtonsoft.Json;

namespace Resto.Front.Api.JustEatPlugin.Model.CheckDelivery
{
	class DeliveryProperties
	{
		[JsonProperty("isReturn")]
		public bool IsReturn { get; private set; }

		[JsonConstructor]
		private DeliveryProperties(bool isReturn)
		{
			IsReturn = isReturn;
		}

		internal static DeliveryProperties Create(bool isReturn)
		{
			return new DeliveryProperties(isReturn);
		}
	}
}
