/*
 * Wraps a barcode for pickup proof; Barcode stays null until it is set after the parameterless
 * constructor runs.
 */
using Newtonsoft.Json;

namespace Resto.Front.Api.JustEatPlugin.Model.EstimateDelivery
{
    class ProofOfPickup
    {
        [JsonProperty("barcode")]
        public Barcode Barcode { get; set; }

        public ProofOfPickup()
        {

        }
    }
}
