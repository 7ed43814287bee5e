/*
 * Contract for reporting a delivery error identified by its delivery number.
 */
namespace Resto.Front.Api.JustEatPlugin.Interfaces
{
	interface IDeliveryInfoWindowService
	{
		void ShowDeliveryError(string deliveryNumber);
	}
}
