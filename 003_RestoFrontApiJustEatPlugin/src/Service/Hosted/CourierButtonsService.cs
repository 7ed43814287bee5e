/*
 * Adds two buttons to the delivery order screen and runs each press through Report. CallCourier
 * checks the order, finds the configured collect point and asks for an estimate. It then books the
 * delivery with the estimate's request id, stores the booking and starts status tracking in the
 * shared cache. CancelCourier asks for confirmation and enforces a per-order limit, then cancels
 * the latest stored booking and stops tracking it. A ButtonCache in each order's data counts the
 * cancellations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.JustEatPlugin.Extension;
using Resto.Front.Api.JustEatPlugin.Interfaces;
using Resto.Front.Api.JustEatPlugin.Model;
using Resto.Front.Api.JustEatPlugin.Model.CancelADelivery;
using Resto.Front.Api.JustEatPlugin.Model.Deliver;
using Resto.Front.Api.JustEatPlugin.Model.EstimateDelivery;
using Resto.Front.Api.JustEatPlugin.Model.ItemFactories;
using Resto.Front.Api.JustEatPlugin.Resources;
using Resto.Front.Api.JustEatPlugin.Service.Api;
using Resto.Front.Api.JustEatPlugin.Service.Storages;
using Resto.Front.Api.UI;

namespace Resto.Front.Api.JustEatPlugin.Service.Hosted
{
	/// <summary>
	/// The CallCourier and CancelCourier buttons of the delivery order screen. Each press reports its
	/// result, or its failure with the Language text, through the host's messages.
	/// </summary>
	class CourierButtonsService : IHostedService
	{
		private const string Source = "JustEat";
		/// <summary>
		/// Key of the JSON ButtonCache stored in each order's data.
		/// </summary>
		private const string ButtonCacheKey = "JustEatPlugin.ButtonCache";

		private readonly ISettingsService settings;
		private readonly IDeliveryStatusCache statusCache;
		private readonly JustEatApiClient api;
		private readonly PluginDbContext db;
		/// <summary>
		/// Kept so that Stop can dispose them. Calling Start twice without Stop would add the
		/// buttons twice.
		/// </summary>
		private readonly List<IDisposable> buttons = new List<IDisposable>();

		public CourierButtonsService(ISettingsService settings, IDeliveryStatusCache statusCache, JustEatApiClient api, PluginDbContext db)
		{
			this.settings = settings;
			this.statusCache = statusCache;
			this.api = api;
			this.db = db;
		}

		public void Start()
		{
			buttons.Add(PluginContext.Operations.AddButtonToDeliveryOrderScreen(Language.CallCourier, x => Report(() => CallCourier(x.order, x.os))));
			buttons.Add(PluginContext.Operations.AddButtonToDeliveryOrderScreen(Language.CancelCourier, x => Report(() => CancelCourier(x.order, x.os, x.vm))));
		}

		public void Stop()
		{
			buttons.ForEach(button => button.Dispose());
			buttons.Clear();
		}

		private static void Report(Func<string> press)
		{
			try
			{
				var message = press();
				// A null message, such as from a declined confirmation, shows nothing.
				if (message != null)
					PluginContext.Operations.AddNotificationMessage(message, Source);
			}
			catch (Exception ex)
			{
				PluginContext.Operations.AddErrorMessage(ex.Message, Source);
				PluginContext.Log.Error("JustEatPlugin :: " + ex.Message);
			}
		}

		private string CallCourier(IDeliveryOrder order, IOperationService os)
		{
			// Only orders whose courier is named exactly DeliveryName can be booked; an order with
			// no courier fails here too.
			if (order.Courier?.Name != settings.DeliveryName)
				throw new InvalidOperationException(Language.WrongDeliveryCourierSelected);
			// The order needs a client with at least one phone, and at least one guest.
			if (order.Client == null || !order.Guests.Any() || !order.Client.Phones.Any())
				throw new InvalidOperationException(Language.MissingCustomerInformation);
			if (string.IsNullOrWhiteSpace(order.Address?.Line1) || order.Address.Street?.City == null)
				throw new InvalidOperationException(Language.InvalidAddress);
			// Both coordinates are needed for the delivery's Geolocation below.
			if (order.Address.Latitude == null || order.Address.Longitude == null)
				throw new InvalidOperationException(Language.MissingCoordinates);

			// The collect point list is fetched on every press and matched to CollectPointId by
			// exact id. If no point matches, the press throws.
			var point = api.GetCollectPoints().CollectPoints?.FirstOrDefault(p => p.Id == settings.CollectPointId)
				?? throw new InvalidOperationException($"{Language.ErrorGettingResponse} CollectPointId {settings.CollectPointId}?");

			// Compound items, other root items cast to IOrderProductItem, and services all become
			// item lines using the configured barcode type.
			var itemList = order.Items.SelectMany(item => item is IOrderCompoundItem compound
					? CompoundPositionLine.FromOrderRootItem(compound, settings.BarcodeType)
					: OrderProductItem.FromOrderRootItem((IOrderProductItem)item, settings.BarcodeType))
				.Concat(order.Services.SelectMany(service => ServicePositionLine.FromOrderRootItem(service, settings.BarcodeType)))
				.ToList();
			var delivery = Delivery.Create(order, Geolocation.Create(new List<double> { order.Address.Longitude.Value, order.Address.Latitude.Value }, "Point"));
			// The pick-up barcode encodes the order number. A delivery that fails is returned to
			// the collect point.
			var options = DeliveryOptions.Create(new ProofOfDelivery(), "RETURN_TO_COLLECT_POINT", new ProofOfPickup { Barcode = Barcode.Create(settings.BarcodeType, order.Number.ToString()) });
			var estimate = api.Estimate(Estimate.Create(Collect.Create(point), delivery, DeliveryDetails.Create(order, settings.PreparationDurationInMinutes), options, null, itemList));

			// Booking reuses the estimate's RequestId. The booking's own RequestId is what status
			// checks and cancellation use later.
			var booked = api.Deliver(DeliverySend.Create(order, Metadata.Create(settings.UserIdentifier), estimate.RequestId, settings.Tips));

			// The booking is saved before caching so that CancelCourier can find it. Guid.Parse
			// throws if RequestId is not a GUID, even though the delivery is already booked.
			db.DeliveryOrders.Add(DeliveryOrder.Create(order.Id, Guid.Parse(booked.RequestId), order.Number));
			db.SaveChanges();
			statusCache.SetCache(order.Id, booked.RequestId, order.Number.ToString());
			// The stored ButtonCache is read, passed through IsPressedTrue and written back; the
			// write authenticates with DeliveryPin.
			WriteButtonCache(os, order, ReadButtonCache(os, order).IsPressedTrue());

			// The fee is divided by 100, so 1250 shows as 12.50. The earliest delivery time is
			// shown as a local short time.
			return $"{Language.CallCourier}: {order.Number}, {estimate.EstimatedEarliestDeliverTime.ToLocalTime():t} ({estimate.DynamicDeliveryFee / 100m:0.00}).";
		}

		private string CancelCourier(IDeliveryOrder order, IOperationService os, IViewManager vm)
		{
			// Declining the popup returns null, so Report shows nothing.
			if (!vm.ShowOkCancelPopup(Language.CancelCourier, Language.AreYouSureYouWant))
				return null;

			var buttonCache = ReadButtonCache(os, order);
			// With the limit at 2, counts 0 and 1 may cancel; from 2 on, every cancel press
			// throws.
			if (buttonCache.NumberOfButtonPresses >= settings.MaximumAllowedNumberOfCourierCancellations)
				throw new InvalidOperationException(Language.MaxAllowedCanceled);

			// The booking with the highest Id for this order is the one cancelled, so after a
			// rebooking only the latest booking is cancelled.
			var row = db.DeliveryOrders.Where(x => x.DeliveryOrderId == order.Id).OrderByDescending(x => x.Id).FirstOrDefault()
				?? throw new InvalidOperationException($"{Language.CancelCourier}: {order.Number}?");
			var result = api.Cancel(CancelDelivery.Create(row.StatusRequestId));

			// The count rises only after the cancel call succeeds; a failed call leaves the count
			// unchanged.
			WriteButtonCache(os, order, buttonCache.IncreaseNumberPresses().IsPressedFalse());
			statusCache.RemoveFromCacheByOrderId(order.Id);
			return result.Message;
		}

		private static ButtonCache ReadButtonCache(IOperationService os, IDeliveryOrder order) =>
			os.GetOrderData(order, ButtonCacheKey).TryParseJson(out ButtonCache buttonCache, out _) ? buttonCache : ButtonCache.Create(false);

		private void WriteButtonCache(IOperationService os, IDeliveryOrder order, ButtonCache buttonCache) =>
			os.SetOrderData(order, ButtonCacheKey, JsonConvert.SerializeObject(buttonCache), os.AuthenticateByPin(settings.DeliveryPin));
	}
}
