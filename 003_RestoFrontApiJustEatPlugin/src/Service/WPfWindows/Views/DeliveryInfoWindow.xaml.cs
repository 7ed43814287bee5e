/*
 * Code-behind for a WPF window that binds to a delivery info view model and closes when the view
 * model raises RequestClose.
 */
using Resto.Front.Api.JustEatPlugin.Service.WPfWindows.ViewModels;

namespace Resto.Front.Api.JustEatPlugin.Service.WPfWindows.Views
{
	public partial class DeliveryInfoWindow
	{
		public DeliveryInfoWindow(DeliveryInfoViewModel viewModel)
		{
			InitializeComponent();
			DataContext = viewModel;

			viewModel.RequestClose += (_, __) => Close();
		}
	}
}
