/*
 * Extension helpers: string converters that return a fallback value instead of throwing,
 * debug-only logging, and credential helpers that authenticate with the PIN from settings.
 */
using System;
using System.Globalization;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.Talrodex.AutoOpenCafeSessionPlugin.Properties;

namespace Resto.Front.Api.Talrodex.AutoOpenCafeSessionPlugin.Helpers
{
    public static class RestoFrontApiExtensions
    {
        /// <summary>
        /// Reads the string as a whole number of minor units and scales it by the restaurant
        /// currency's decimal digits. Example: with 2 digits, "12345" gives 123.45 and "-150" gives
        /// -1.50. "12.5" is rejected by NumberStyles.Integer and gives null.
        /// </summary>
        public static decimal? ToDecimal(this string str)
        {
            ICurrencySettings currency = PluginContext.Operations.GetHostRestaurant().Currency;
            decimal? result = null;
            int divider = (int)Math.Pow(10d, currency.FormatInfo.NumberDecimalDigits);
            if (decimal.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out decimal value))
                result = decimal.Round(value / divider, currency.FormatInfo.NumberDecimalDigits, MidpointRounding.ToEven);
            return result;
        }

        /// <summary>
        /// Only "true" or "false" in any letter case parse; anything else, including null, gives
        /// false.
        /// </summary>
        public static bool ToBool(this string str)
        {
            bool result = false;
            if (bool.TryParse(str, out bool value))
                result = value;
            return result;
        }

        /// <summary>
        /// Unparsable or out-of-range input gives 0, so 0 cannot be told apart from a failure.
        /// </summary>
        public static int ToInt(this string str)
        {
            int result = 0;
            if (int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value))
                result = value;
            return result;
        }

        /// <summary>
        /// Negative, empty or too-large input gives null.
        /// </summary>
        public static ulong? ToUlong(this string str)
        {
            ulong? result = null;
            if (ulong.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out ulong value))
                result = value;
            return result;
        }

        /// <summary>
        /// Writes at Info level with a "(DEBUG) " prefix, only when DebugMode is set.
        /// </summary>
        public static void Debug(this ILog log, string text)
        {
            if (Settings.Default.DebugMode)
                log.Info("(DEBUG) " + text);
        }

        /// <summary>
        /// Authenticates again on each call with the configured PIN. On failure it logs a warning
        /// and rethrows the original exception with its stack.
        /// </summary>
        public static ICredentials GetCredentials(this IOperationService operationService)
        {
            if (operationService == null)
                throw new ArgumentNullException(nameof(operationService));

            try
            {
                return operationService.AuthenticateByPin(Settings.Default.Auth);
            }
            catch (AuthenticationException)
            {
                PluginContext.Log.Warn("Cannot authenticate. Check pin for plugin user.");
                throw;
            }
        }

        /// <summary>
        /// Validates both arguments, then submits the edit session under fresh credentials from
        /// GetCredentials.
        /// </summary>
        public static ISubmittedEntities SubmitChanges(this IOperationService os, IEditSession session)
        {
            if (os == null)
                throw new ArgumentNullException(nameof(os));
            if (session == null)
                throw new ArgumentNullException(nameof(session));

            return os.SubmitChanges(session, GetCredentials(os));
        }
    }
}
