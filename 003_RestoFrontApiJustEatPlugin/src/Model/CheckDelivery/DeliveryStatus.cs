/*
 * Status report for a delivery as read from or written to JSON: status text, order and vendor
 * order ids, tracker URL, timestamp, delivery id, nested DeliveryProperties and Metadata. All
 * properties are fixed after construction; Json.NET uses the private constructor and other code
 * uses Create, which passes every argument through unchanged.
 */
using Newtonsoft.Json;
using Resto.Front.Api.JustEatPlugin.Model.Deliver;
using System;

namespace Resto.Front.Api.JustEatPlugin.Model.CheckDelivery
{
	class DeliveryStatus
	{
		[JsonProperty("status")]
		public string Status { get; private set; }

		[JsonProperty("orderId")]
		public string OrderId { get; private set; }

		[JsonProperty("vendorOrderId")]
		public string VendorOrderId { get; private set; }

		[JsonProperty("orderTrackerURL")]
		public string OrderTrackerURL { get; private set; }

		/// <summary>
		/// Under Json.NET's default date handling, a timestamp ending in Z is read as a UTC
		/// DateTime.
		/// </summary>
		[JsonProperty("timestamp")]
		public DateTime Timestamp { get; private set; }

		[JsonProperty("deliveryId")]
		public string DeliveryId { get; private set; }

		/// <summary>
		/// If the JSON omits deliveryProperties or metadata, the constructor receives null for
		/// them.
		/// </summary>
		[JsonProperty("deliveryProperties")]
		public DeliveryProperties DeliveryProperties { get; private set; }

		[JsonProperty("metadata")]
		public Metadata Metadata { get; private set; }

		[JsonConstructor]
		private DeliveryStatus(string status, string orderId, string vendorOrderId, string orderTrackerURL, DateTime timestamp, string deliveryId,
			DeliveryProperties deliveryProperties, Metadata metadata)
		{
			Status = status;
			OrderId = orderId;
			VendorOrderId = vendorOrderId;
			OrderTrackerURL = orderTrackerURL;
			Timestamp = timestamp;
			DeliveryId = deliveryId;
			DeliveryProperties = deliveryProperties;
			Metadata = metadata;
		}

		internal static DeliveryStatus Create(string status, string orderId, string vendorOrderId, string orderTrackerURL, DateTime timestamp, string deliveryId,
			DeliveryProperties deliveryProperties, Metadata metadata)
		{
			return new DeliveryStatus(status, orderId, vendorOrderId, orderTrackerURL, timestamp, deliveryId, deliveryProperties, metadata);
		}
	}
}
