/*
 * Holds a barcode's type and value as an immutable pair under the JSON names type and value. Each
 * item factory builds one for every line it emits.
 */
using Newtonsoft.Json;

namespace Resto.Front.Api.JustEatPlugin.Model.EstimateDelivery
{
    internal class Barcode
    {
        [JsonProperty("type")]
        public string Type { get; private set; }

        [JsonProperty("value")]
        public string Value { get; private set; }

        [JsonConstructor]
        private Barcode(string type, string value)
        {
            Type = type;

            Value = value;
        }

        internal static Barcode Create(string type, string value) => new Barcode(type, value);
    }
}
