/*
 * Delivery-order record stored in a database table keyed by Id and serialized to JSON, linking an
 * order id, order number, status-request id and delivered flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Resto.Front.Api.JustEatPlugin.Service.Storages
{
	internal class DeliveryOrder
	{
		[Key]
		public int Id { get; set; }

		[JsonProperty("DeliveryOrderId")]
		public Guid DeliveryOrderId { get; set; }

		[JsonProperty("OrderNumber")]
		public int OrderNumber { get; set; }

		[JsonProperty("StatusRequestId")]
		public Guid StatusRequestId { get; set; }

		[JsonProperty("IsDelivered")]
		public bool IsDelivered { get; set; }

		/// <summary>
		/// Lets Entity Framework create instances when it loads rows.
		/// </summary>
		public DeliveryOrder() { }

		/// <summary>
		/// Json.NET fills these parameters from the matching JSON keys, then sets the remaining
		/// properties such as IsDelivered.
		/// </summary>
		[JsonConstructor]
		public DeliveryOrder(Guid deliveryOrderId, Guid statusRequestId, int orderNumber)
		{
			DeliveryOrderId = deliveryOrderId;
			OrderNumber = orderNumber;
			StatusRequestId = statusRequestId;
		}

		/// <summary>
		/// Leaves IsDelivered false and Id zero until the database assigns a key.
		/// </summary>
		public static DeliveryOrder Create(Guid deliveryOrderId, Guid statusRequestId, int orderNumber)
		{
			return new DeliveryOrder(deliveryOrderId, statusRequestId, orderNumber);
		}
	}
}
