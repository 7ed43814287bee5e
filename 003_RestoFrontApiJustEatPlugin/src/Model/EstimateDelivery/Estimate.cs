/*
 * Assembles an estimate request from the collect and delivery parties, the parcel details, the
 * delivery options, an optional target delivery time and the line items built by the ItemFactories
 * classes. Every value is set once through Create and is read-only afterwards.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Resto.Front.Api.JustEatPlugin.Model.EstimateDelivery
{
    internal sealed class Estimate
    {
        [JsonProperty("collect")]
        public Collect Collect { get; private set; }

        [JsonProperty("delivery")]
        public Delivery Delivery { get; private set; }

        [JsonProperty("deliveryDetails")]
        public DeliveryDetails DeliveryDetails { get; private set; }

        [JsonProperty("deliveryOptions")]
        public DeliveryOptions DeliveryOptions { get; private set; }

        /// <summary>
        /// Nullable, so a request can leave the target delivery time unset.
        /// </summary>
        [JsonProperty("targetDeliverTime")]
        public DateTime? TargetDeliverTime { get; private set; }

        /// <summary>
        /// Kept out of the JSON, so the item lines travel with the object in memory only and are
        /// never written into the serialized estimate body.
        /// </summary>
        [JsonIgnore]
        public List<ItemList> ItemList { get; private set; }

        [JsonConstructor]
        private Estimate(Collect collect, Delivery delivery, DeliveryDetails deliveryDetails, DeliveryOptions deliveryOptions, DateTime? targetDeliverTime, List<ItemList> itemList)
        {
            Collect = collect;

            Delivery = delivery;

            DeliveryDetails = deliveryDetails;

            DeliveryOptions = deliveryOptions;

            TargetDeliverTime = targetDeliverTime;

            ItemList = itemList;
        }

        internal static Estimate Create(Collect collect, Delivery delivery, DeliveryDetails deliveryDetails, DeliveryOptions deliveryOptions, DateTime? targetDeliverTime, List<ItemList> itemList)
        {
            return new Estimate(collect, delivery, deliveryDetails, deliveryOptions, targetDeliverTime, itemList);
        }
    }
}
