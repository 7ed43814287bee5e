/*
 * Cancellation response: the request id inherited from CancelDelivery plus a message, both filled
 * through the constructor.
 */
using Newtonsoft.Json;

namespace Resto.Front.Api.JustEatPlugin.Model.CancelADelivery
{
	class CancelDeliveryResult : CancelDelivery
	{
		[JsonConstructor]
		protected CancelDeliveryResult(string message, string requestId) : base(requestId)
		{
			Message = message;
		}

		[JsonProperty("message")]
		public string Message { get; private set; }
	}
}
