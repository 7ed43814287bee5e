/*
 * Groups three delivery options sent in an estimate: a proof-of-delivery object, a proof-of-pickup
 * object and an unreachable-preference string, all read-only after construction.
 */
using Newtonsoft.Json;

namespace Resto.Front.Api.JustEatPlugin.Model.EstimateDelivery
{
    internal class DeliveryOptions
    {
        [JsonProperty("proofOfDelivery")]
        public ProofOfDelivery ProofOfDelivery { get; private set; }

        [JsonProperty("unreachablePreference")]
        public string UnreachablePreference { get; private set; }

        [JsonProperty("proofOfPickup")]
        public ProofOfPickup ProofOfPickup { get; private set; }

        [JsonConstructor]
        private DeliveryOptions(ProofOfDelivery proofOfDelivery, string unreachablePreference, ProofOfPickup proofOfPickup)
        {
            ProofOfDelivery = proofOfDelivery;

            UnreachablePreference = unreachablePreference;

            ProofOfPickup = proofOfPickup;
        }

        /// <summary>
        /// Create only forwards its three arguments. Any of them may be null, and nothing here
        /// checks the content of the preference string.
        /// </summary>
        internal static DeliveryOptions Create(ProofOfDelivery proofOfDelivery, string unreachablePreference,ProofOfPickup proofOfPickup) => new DeliveryOptions(proofOfDelivery, unreachablePreference, proofOfPickup);
    }
}
