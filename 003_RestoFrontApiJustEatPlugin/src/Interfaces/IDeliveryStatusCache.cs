/*
 * Contract for a cache of delivery status entries keyed by delivery order id and exposed as a
 * ConcurrentDictionary, with count, duration and removal.
 */
using Resto.Front.Api.JustEatPlugin.Model;
using System;
using System.Collections.Concurrent;

namespace Resto.Front.Api.JustEatPlugin.Interfaces
{
	interface IDeliveryStatusCache
	{
		TimeSpan CacheDuration();

		int Count();

		ConcurrentDictionary<Guid, DeliveryStatusCacheEntry> GetCaches();

		void RemoveFromCacheByOrderId(Guid deliveryOrderId);

		void SetCache(Guid deliveryOrderId, string statusRequestId, string deliveryNumber);
	}
}
