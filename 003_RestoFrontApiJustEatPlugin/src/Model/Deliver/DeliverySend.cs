/*
 * Builds the JSON body that requests a delivery for a front-office delivery order. The order-based
 * Create converts the order total to an integer count of hundredths, sets the collection time to
 * the current UTC time, picks COD when any payment is cash and PREPAID otherwise, and uses the
 * order number as vendor order id and the order comment as special instructions.
 */
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.JustEatPlugin.Enums;
using Resto.Front.Api.JustEatPlugin.Model.Base;
using System;
using System.Linq;

namespace Resto.Front.Api.JustEatPlugin.Model.Deliver
{
	class DeliverySend : DeliveryBase
	{
		[JsonProperty("orderValue")]
		public int OrderValue { get; private set; }

		[JsonProperty("vendorOrderId")]
		public string VendorOrderId { get; private set; }

		[JsonProperty("paymentType")]
		public string PaymentType { get; private set; }

		[JsonProperty("metadata")]
		public Metadata Metadata { get; private set; }

		[JsonConstructor]
		private DeliverySend(string requestId, string specialInstructions, DateTime targetCollectTime, int tip, int orderValue, string vendorOrderId,
			string paymentType, Metadata metadata) : base(requestId, specialInstructions, targetCollectTime, tip)
		{
			OrderValue = orderValue;
			VendorOrderId = vendorOrderId;
			PaymentType = paymentType;
			Metadata = metadata;
		}

		internal static DeliverySend Create(string requestId, string specialInstructions, DateTime targetCollectTime, int tip, int orderValue,
			string vendorOrderId, string paymentType, Metadata metadata)
		{
			return new DeliverySend(requestId, specialInstructions, targetCollectTime, tip, orderValue, vendorOrderId, paymentType, metadata);
		}

		internal static DeliverySend Create(IDeliveryOrder deliveryOrder, Metadata metadata, string requestId, int tip)
		{
			var orderValue = ToCoin(deliveryOrder.FullSum);
			// Collection is requested for the moment of sending, not a later time.
			var targetCollectTime = DateTime.UtcNow;
			// An order split between cash and card still counts as COD because one cash payment is
			// enough.
			var paymentType = deliveryOrder.Payments.Any(x => x.Type.Kind == PaymentTypeKind.Cash) ? PaymentDeliveryType.COD.ToString() : PaymentDeliveryType.PREPAID.ToString();

			return Create(requestId, deliveryOrder.Comment, targetCollectTime, tip, orderValue, deliveryOrder.Number.ToString(), paymentType, metadata);
		}

		private static int ToCoin(decimal fullSum)
		{
			// The cast truncates toward zero: 12.345 becomes 1234.5 and then 1234, while 12.50
			// becomes 1250.
			return (int)(fullSum * 100);
		}
	}
}
