using System;

namespace Resto.Front.Api.JustEatPlugin.Model
{
	/// <summary>
	/// One followed delivery: the request id its status is asked by, the delivery number shown to
	/// the user, and when it was cached, which CacheDuration ages.
	/// </summary>
	internal sealed class DeliveryStatusCacheEntry
	{
		public string StatusRequestId { get; private set; }

		public string DeliveryNumber { get; private set; }

		public DateTime Created { get; private set; }

		private DeliveryStatusCacheEntry(string statusRequestId, string deliveryNumber, DateTime created)
		{
			StatusRequestId = statusRequestId;
			DeliveryNumber = deliveryNumber;
			Created = created;
		}

		internal static DeliveryStatusCacheEntry Create(string statusRequestId, string deliveryNumber, DateTime created) =>
			new DeliveryStatusCacheEntry(statusRequestId, deliveryNumber, created);
	}
}
