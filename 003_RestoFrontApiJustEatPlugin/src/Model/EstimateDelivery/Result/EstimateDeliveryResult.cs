/*
 * Holds the answer to an estimate request: a request id, a dynamic delivery fee with its rule
 * label, and the earliest collect and deliver times. It is built from JSON through the private
 * constructor or in code through Create. Every property is read-only after that.
 */
using System;
using Newtonsoft.Json;

namespace Resto.Front.Api.JustEatPlugin.Model.EstimateDelivery.Result
{
    internal class EstimateDeliveryResult
    {
        [JsonProperty("requestId")]
        public string RequestId { get; private set; }

        /// <summary>
        /// An int kept as received; nothing here converts or scales it.
        /// </summary>
        [JsonProperty("dynamicDeliveryFee")]
        public int DynamicDeliveryFee { get; private set; }

        [JsonProperty("dynamicDeliveryFeeRule")]
        public string DynamicDeliveryFeeRule { get; private set; }

        /// <summary>
        /// Both earliest times are plain DateTime values, kept exactly as deserialized; no
        /// time-zone adjustment happens here.
        /// </summary>
        [JsonProperty("estimatedEarliestCollectTime")]
        public DateTime EstimatedEarliestCollectTime { get; private set; }

        [JsonProperty("estimatedEarliestDeliverTime")]
        public DateTime EstimatedEarliestDeliverTime { get; private set; }

        [JsonConstructor]
        private EstimateDeliveryResult(string requestId, int dynamicDeliveryFee,
        string dynamicDeliveryFeeRule, DateTime estimatedEarliestCollectTime, DateTime estimatedEarliestDeliverTime)
        {
            RequestId = requestId;

            DynamicDeliveryFee = dynamicDeliveryFee;

            DynamicDeliveryFeeRule = dynamicDeliveryFeeRule;

            EstimatedEarliestCollectTime = estimatedEarliestCollectTime;

            EstimatedEarliestDeliverTime = estimatedEarliestDeliverTime;
        }

        internal static EstimateDeliveryResult Create(string requestId, int dynamicDeliveryFee,
        string dynamicDeliveryFeeRule, DateTime estimatedEarliestCollectTime, DateTime estimatedEarliestDeliverTime)
        {
            return new EstimateDeliveryResult(requestId, dynamicDeliveryFee, dynamicDeliveryFeeRule, estimatedEarliestCollectTime, estimatedEarliestDeliverTime);
        }
    }
}
