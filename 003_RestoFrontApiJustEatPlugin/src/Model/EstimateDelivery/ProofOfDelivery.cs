/*
 * Wraps an optional pin code; PinCode stays null until it is set after the parameterless
 * constructor runs.
 */
using Newtonsoft.Json;

namespace Resto.Front.Api.JustEatPlugin.Model.EstimateDelivery
{
    class ProofOfDelivery
    {
        [JsonProperty("pinCode")]
        public PinCode PinCode { get; set; }

        public ProofOfDelivery()
        {

        }
    }
}
