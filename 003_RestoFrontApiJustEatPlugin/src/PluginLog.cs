/*
 * Writes one Error entry with the plug-in prefix, the message and the data.
 */
namespace Resto.Front.Api.JustEatPlugin
{
	static class PluginLog
	{
		internal static void DebugError(ILog log, string message, object data)
		{
			log.Error($"JustEatPlugin :: {message} {data}");
		}
	}
}
