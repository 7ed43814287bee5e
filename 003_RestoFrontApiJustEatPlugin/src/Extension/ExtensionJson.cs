/*
 * Deserializes a JSON string into T without throwing: on failure it returns false, a default
 * result and a message in error, and writes the failure to the plugin log.
 */
using Newtonsoft.Json;

namespace Resto.Front.Api.JustEatPlugin.Extension
{
	using System;

	static class ExtensionJson
	{
		/// <summary>
		/// Any JSON property with no matching member in T fails the parse instead of being ignored.
		/// </summary>
		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			MissingMemberHandling = MissingMemberHandling.Error
		};

		internal static bool TryParseJson<T>(this string obj, out T result, out string error)
		{
			error = string.Empty;
			if (string.IsNullOrWhiteSpace(obj))
			{
				error = "Input string is null or empty";
				result = default(T);
				return false;
			}

			try
			{
				var parse = JsonConvert.DeserializeObject<T>(obj, settings);
				// A literal null input deserializes to null, and this throw sends it to the
				// general handler below.
				if (parse == null)
				{
					throw new Exception("Null DeserializeObject");
				}

				result = parse;
				return true;
			}
			catch (JsonException exc)
			{
				PluginLog.DebugError(PluginContext.Log, $"JSON parse error: {exc.Message}, data:", obj);
				error = $"JSON Error: {exc.Message}";
			}
			catch (Exception ex)
			{
				PluginLog.DebugError(PluginContext.Log, $"General error in TryParseJson: data: {obj}", ex);
				error = $"Error: {ex.Message}";
			}

			result = default(T);
			return false;
		}
	}
}
