namespace Resto.Front.Api.JustEatPlugin.Interfaces
{
	/// <summary>
	/// A service that runs while the plug-in runs: started and stopped by AppHostExtension.
	/// </summary>
	interface IHostedService
	{
		void Start();

		void Stop();
	}
}
