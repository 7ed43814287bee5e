/*
 * Models a delivery result as a read-only, JSON-mapped object. It adds the collect and delivery
 * parties to the request id, special instructions, target collect time and tip that are passed to
 * DeliveryBase.
 */
using System;
using Newtonsoft.Json;
using Resto.Front.Api.JustEatPlugin.Model.Base;
using Resto.Front.Api.JustEatPlugin.Model.EstimateDelivery;

namespace Resto.Front.Api.JustEatPlugin.Model.Deliver
{
    internal class DeliveryResult : DeliveryBase
    {
        [JsonProperty("collect")]
        public Collect Collect { get; private set; }

        [JsonProperty("delivery")]
        public Delivery Delivery { get; private set; }

        /// <summary>
        /// Newtonsoft uses this private constructor when it deserializes, matching parameter names
        /// to JSON fields. The base call takes the same values in a different order from this
        /// signature.
        /// </summary>
        [JsonConstructor]
        private DeliveryResult(string requestId, Collect collect, Delivery delivery,
        DateTime targetCollectTime, string specialInstructions, int tip) : base(requestId, specialInstructions, targetCollectTime, tip)
        {
            Collect = collect;

            Delivery = delivery;
        }

        internal static DeliveryResult Create(string requestId, Collect collect, Delivery delivery, DateTime targetCollectTime, string specialInstructions, int tip)
        {
            return new DeliveryResult(requestId, collect, delivery, targetCollectTime, specialInstructions, tip);
        }
    }
}
