/*
 * Exposes the plugin's configuration through ISettingsService by forwarding each property to
 * Settings.Default, so callers depend on the interface instead of the settings class.
 */
using Resto.Front.Api.JustEatPlugin.Interfaces;
using Resto.Front.Api.JustEatPlugin.Properties;

namespace Resto.Front.Api.JustEatPlugin.Service.Project
{
	class SettingsService : ISettingsService
	{
		#region Члены ISettingsService

		/// <summary>
		/// Each getter reads Settings.Default on every access; nothing is cached in this class.
		/// </summary>
		public string DeliveryName => Settings.Default.DeliveryName;
		public string DeliveryPin => Settings.Default.DeliveryPin;
		public string ClientId => Settings.Default.ClientId;
		public string ClientSecret => Settings.Default.ClientSecret;
		public string CollectPointId => Settings.Default.CollectPointId;
		public string URLAPI => Settings.Default.URLAPI;
		public string URLAuthentication => Settings.Default.URLAuthentication;
		public string BarcodeType => Settings.Default.BarcodeType;
		/// <summary>
		/// The unit is seconds, unlike PreparationDurationInMinutes, so convert before combining
		/// the two values.
		/// </summary>
		public int TimeDeliveryByCourierSeconds => Settings.Default.TimeDeliveryByCourierSeconds;
		public string UserIdentifier => Settings.Default.UserIdentifier;
		public int Tips => Settings.Default.Tips;
		public int PreparationDurationInMinutes => Settings.Default.PreparationDurationInMinutes;
		public int MaximumAllowedNumberOfCourierCancellations => Settings.Default.MaximumAllowedNumberOfCourierCancellations;
		#endregion
	}
}
