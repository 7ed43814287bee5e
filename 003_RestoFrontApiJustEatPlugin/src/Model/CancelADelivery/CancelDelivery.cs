/*
 * Cancellation request body carrying only a request id; Create turns a Guid into its default
 * hyphenated string form.
 */
using Newtonsoft.Json;
using System;

namespace Resto.Front.Api.JustEatPlugin.Model.CancelADelivery
{
	class CancelDelivery
	{
		[JsonProperty("requestId")]
		public string RequestId { get; private set; }

		[JsonConstructor]
		protected CancelDelivery(string requestId)
		{
			RequestId = requestId;
		}

		internal static CancelDelivery Create(Guid guidRequestId)
		{
			return new CancelDelivery(guidRequestId.ToString());
		}
	}
}
