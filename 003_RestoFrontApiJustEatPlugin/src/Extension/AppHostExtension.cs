/*
 * Registers hosted services in the dependency injection container and starts or stops every
 * resolved one. StartHost calls Start in resolution order and StopHost calls Stop in reverse, so a
 * service started after another is stopped before it.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Resto.Front.Api.JustEatPlugin.Interfaces;
using System;
using System.Linq;

namespace Resto.Front.Api.JustEatPlugin.Extension
{
	static class AppHostExtension
	{
		public static IServiceCollection AddHostedService<THostedService>(this IServiceCollection services) where THostedService : class, IHostedService
		{
			if (services == null)
			{
				throw new ArgumentNullException();
			}

			// TryAddEnumerable skips a second registration of the same implementation type, so
			// that service is started only once.
			services.TryAddEnumerable(ServiceDescriptor.Singleton<IHostedService, THostedService>());

			return services;
		}

		public static void StartHost(this IServiceProvider services)
		{
			var hostedService = services.GetServices<IHostedService>();

			foreach (var service in hostedService)
			{
				service.Start();
			}
		}

		public static void StopHost(this IServiceProvider services)
		{
			var hostedService = services.GetServices<IHostedService>();

			var stopHostedService = hostedService.Reverse();

			foreach (var service in stopHostedService)
			{
				service.Stop();
			}
		}
	}
}
