/*
 * In-memory, thread-safe map from order id to the delivery being tracked. It is shared by the
 * buttons, which add and remove entries, and by the poller, which reads and removes them.
 */
using System;
using System.Collections.Concurrent;
using Resto.Front.Api.JustEatPlugin.Interfaces;
using Resto.Front.Api.JustEatPlugin.Model;

namespace Resto.Front.Api.JustEatPlugin.Service.Project
{
	/// <summary>
	/// Entries live for TimeDeliveryByCourierSeconds from when they were set.
	/// </summary>
	class DeliveryStatusCache : IDeliveryStatusCache
	{
		private readonly ConcurrentDictionary<Guid, DeliveryStatusCacheEntry> caches = new ConcurrentDictionary<Guid, DeliveryStatusCacheEntry>();
		private readonly ISettingsService settings;

		public DeliveryStatusCache(ISettingsService settings)
		{
			this.settings = settings;
		}

		public TimeSpan CacheDuration() => TimeSpan.FromSeconds(settings.TimeDeliveryByCourierSeconds);

		public int Count() => caches.Count;

		/// <summary>
		/// Returns the live dictionary rather than a copy, so callers see changes and can make
		/// them.
		/// </summary>
		public ConcurrentDictionary<Guid, DeliveryStatusCacheEntry> GetCaches() => caches;

		/// <summary>
		/// Removing an id that is not present does nothing.
		/// </summary>
		public void RemoveFromCacheByOrderId(Guid deliveryOrderId) => caches.TryRemove(deliveryOrderId, out _);

		/// <summary>
		/// Setting an order again replaces its entry and restarts its age.
		/// </summary>
		public void SetCache(Guid deliveryOrderId, string statusRequestId, string deliveryNumber) =>
			caches[deliveryOrderId] = DeliveryStatusCacheEntry.Create(statusRequestId, deliveryNumber, DateTime.Now);
	}
}
