/*
 * Read-only plug-in settings. JustEatFrontPlugin refuses to start when any string property here is
 * null or empty, so a new text setting added here becomes required.
 */
namespace Resto.Front.Api.JustEatPlugin.Interfaces
{
	interface ISettingsService
	{
		string DeliveryName { get; }
		string DeliveryPin { get; }
		string ClientId { get; }
		string ClientSecret { get; }
		string CollectPointId { get; }
		string URLAPI { get; }
		string URLAuthentication { get; }
		string BarcodeType { get; }
		int TimeDeliveryByCourierSeconds { get; }
		string UserIdentifier { get; }
		int Tips { get; }
		int PreparationDurationInMinutes { get; }
		int MaximumAllowedNumberOfCourierCancellations { get; }
	}
}
