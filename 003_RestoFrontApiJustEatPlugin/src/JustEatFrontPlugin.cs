/*
 * Builds the plug-in's services when the host creates the plug-in. It checks the settings, then
 * registers singletons, a transient store and two hosted services, and starts the hosted services.
 * Any failure is shown to the user and logged instead of thrown, so services may stay null.
 * Dispose then stops and disposes only what was built.
 */
using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Resto.Front.Api.JustEatPlugin.Extension;
using Resto.Front.Api.JustEatPlugin.Interfaces;
using Resto.Front.Api.JustEatPlugin.Resources;
using Resto.Front.Api.JustEatPlugin.Service.Api;
using Resto.Front.Api.JustEatPlugin.Service.Hosted;
using Resto.Front.Api.JustEatPlugin.Service.Project;
using Resto.Front.Api.JustEatPlugin.Service.Storages;
using Resto.Front.Api.JustEatPlugin.Service.WPfWindows;

namespace Resto.Front.Api.JustEatPlugin
{
	/// <summary>
	/// The courier plug-in: builds its services and starts the hosted ones; every setting of text is
	/// required.
	/// </summary>
	public sealed class JustEatFrontPlugin : IFrontPlugin
	{
		private readonly ServiceProvider services;

		public JustEatFrontPlugin()
		{
			try
			{
				var settings = new SettingsService();
				// Reflection over the interface's string properties finds the first null or empty
				// one in declaration order, and the error names it. Int settings are not checked.
				var empty = typeof(ISettingsService).GetProperties().FirstOrDefault(p => p.PropertyType == typeof(string) && string.IsNullOrEmpty((string)p.GetValue(settings)));
				if (empty != null)
					throw new InvalidOperationException($"{empty.Name} {Language.IsNullOrEmpty}");

				services = new ServiceCollection()
					.AddSingleton<ISettingsService>(settings)
					.AddSingleton<IDeliveryStatusCache, DeliveryStatusCache>()
					.AddSingleton<IDeliveryInfoWindowService, DeliveryInfoWindowService>()
					.AddSingleton<JustEatApiClient>()
					.AddTransient<PluginDbContext>()
					.AddHostedService<CourierButtonsService>()
					.AddHostedService<DeliveryStatusService>()
					.BuildServiceProvider();
				// If StartHost throws, services is already assigned, so Dispose still stops and
				// disposes the provider.
				services.StartHost();

				PluginContext.Operations.AddNotificationMessage(Language.PluginStartedSuccessfully, "JustEat");
				PluginContext.Log.Info("JustEatPlugin :: " + Language.PluginStartedSuccessfully);
			}
			catch (Exception ex)
			{
				PluginContext.Operations.AddErrorMessage($"{Language.PluginFailedToStart} {ex.Message}", "JustEat");
				PluginContext.Log.Error("JustEatPlugin :: " + Language.PluginFailedToStart, ex);
			}
		}

		public void Dispose()
		{
			services?.StopHost();
			services?.Dispose();
		}
	}
}
