using System;
using System.Threading;
using System.Windows.Threading;
using Resto.Front.Api.JustEatPlugin.Interfaces;
using Resto.Front.Api.JustEatPlugin.Service.WPfWindows.ViewModels;
using Resto.Front.Api.JustEatPlugin.Service.WPfWindows.Views;

namespace Resto.Front.Api.JustEatPlugin.Service.WPfWindows
{
	/// <summary>
	/// Opens each window on a WPF dispatcher thread of its own, which ends when the window closes.
	/// A failure to open it is thrown to the caller.
	/// </summary>
	class DeliveryInfoWindowService : IDeliveryInfoWindowService
	{
		public void ShowDeliveryError(string deliveryNumber)
		{
			Exception error = null;
			var shown = new ManualResetEventSlim();
			var thread = new Thread(() =>
			{
				try
				{
					Show(deliveryNumber, shown);
				}
				catch (Exception ex)
				{
					error = ex;
					shown.Set();
				}
			}) { IsBackground = true };
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			shown.Wait();
			if (error != null)
				throw new InvalidOperationException($"The delivery info window for {deliveryNumber} could not be opened: {error.Message}", error);
		}

		private static void Show(string deliveryNumber, ManualResetEventSlim shown)
		{
			var window = new DeliveryInfoWindow(new DeliveryInfoViewModel(deliveryNumber));
			window.Closed += (_, __) => Dispatcher.CurrentDispatcher.InvokeShutdown();
			window.Show();
			shown.Set();
			Dispatcher.Run();
		}
	}
}
