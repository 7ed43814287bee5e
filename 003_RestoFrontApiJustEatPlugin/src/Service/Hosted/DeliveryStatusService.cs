/*
 * Polls the courier API for every delivery in the shared status cache. A one-shot timer fires
 * Check, and Check re-arms it at the end of each pass, so passes never overlap. A slow pass delays
 * the next one. An error on one entry is logged, and the loop goes on to the next entry.
 */
using System;
using System.Linq;
using System.Threading;
using Resto.Front.Api.JustEatPlugin.Interfaces;
using Resto.Front.Api.JustEatPlugin.Service.Api;
using Resto.Front.Api.JustEatPlugin.Service.Storages;

namespace Resto.Front.Api.JustEatPlugin.Service.Hosted
{
	/// <summary>
	/// Asks the status of each cached delivery every few seconds while started. A delivered order is
	/// marked in the store, a courier that could not be found is shown to the user, and either, or
	/// an entry older than CacheDuration, leaves the cache.
	/// </summary>
	class DeliveryStatusService : IHostedService
	{
		internal static readonly TimeSpan Interval = TimeSpan.FromSeconds(3);

		private readonly IDeliveryStatusCache statusCache;
		private readonly IDeliveryInfoWindowService infoWindows;
		private readonly JustEatApiClient api;
		private readonly PluginDbContext db;
		private readonly object timerLock = new object();
		private Timer timer;

		public DeliveryStatusService(IDeliveryStatusCache statusCache, IDeliveryInfoWindowService infoWindows, JustEatApiClient api, PluginDbContext db)
		{
			this.statusCache = statusCache;
			this.infoWindows = infoWindows;
			this.api = api;
			this.db = db;
		}

		public void Start()
		{
			timer = new Timer(_ => Check(), null, Interval, Timeout.InfiniteTimeSpan);
		}

		public void Stop()
		{
			lock (timerLock)
			{
				timer?.Dispose();
				timer = null;
			}
		}

		private void Check()
		{
			// Enumerating a ConcurrentDictionary tolerates the removals made inside this loop and
			// by the buttons meanwhile.
			foreach (var entry in statusCache.GetCaches())
			{
				try
				{
					// An entry older than CacheDuration leaves without a status call: with 7200
					// seconds, one set at 10:00 goes on the first pass after 12:00.
					if (DateTime.Now - entry.Value.Created > statusCache.CacheDuration())
					{
						statusCache.RemoveFromCacheByOrderId(entry.Key);
						continue;
					}

					var status = api.GetStatus(entry.Value.StatusRequestId);
					if (status.Status == "DELIVERED")
					{
						var requestId = Guid.Parse(entry.Value.StatusRequestId);
						// Every stored row for this order and request id is marked as delivered
						// before the entry leaves the cache.
						foreach (var row in db.DeliveryOrders.Where(x => x.DeliveryOrderId == entry.Key && x.StatusRequestId == requestId))
							row.IsDelivered = true;
						db.SaveChanges();
						statusCache.RemoveFromCacheByOrderId(entry.Key);
						PluginContext.Log.Info($"JustEatPlugin :: delivery {entry.Value.DeliveryNumber} delivered.");
					}
					else if (status.Status == "COURIER_NOT_FOUND")
					{
						// The entry is removed before the window opens, so the error is shown
						// once. ShowDeliveryError blocks until the window is shown.
						statusCache.RemoveFromCacheByOrderId(entry.Key);
						infoWindows.ShowDeliveryError(entry.Value.DeliveryNumber);
					}
				}
				catch (Exception ex)
				{
					PluginContext.Log.Error($"JustEatPlugin :: delivery {entry.Value.DeliveryNumber}: {ex.Message}");
				}
			}

			// After Stop, timer is null, so a pass still running does not restart polling.
			lock (timerLock)
				timer?.Change(Interval, Timeout.InfiniteTimeSpan);
		}
	}
}
