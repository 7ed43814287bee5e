/*
 * Carries the parcel facts sent with an estimate: weight, preparation duration, an alcohol flag
 * and an age value, all built from a delivery order by Create.
 */
using System;
using Newtonsoft.Json;
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.JustEatPlugin.Model.EstimateDelivery
{
    internal class DeliveryDetails
    {
        [JsonProperty("weightGrams")]
        public int WeightGrams { get; private set; }

        [JsonProperty("preparationDuration")]
        public int PreparationDuration { get; private set; }

        [JsonProperty("hasAlcohol")]
        public bool HasAlcohol { get; private set; }

        [JsonProperty("ageRestriction")]
        public int AgeRestriction { get; private set; }

        [JsonConstructor]
        private DeliveryDetails(int weightGrams, int preparationDuration, bool hasAlcohol, int ageRestriction)
        {
            WeightGrams = weightGrams;

            PreparationDuration = preparationDuration;

            HasAlcohol = hasAlcohol;

            AgeRestriction = ageRestriction;
        }

        /// <summary>
        /// The weight is fixed at 100 and hasAlcohol is always false. ageRestriction is the current
        /// local year minus the client's birth year, so a client born 30 calendar years ago gives
        /// 30 whether or not the birthday has passed. No birth date gives 0.
        /// </summary>
        internal static DeliveryDetails Create(IDeliveryOrder deliveryOrder, int preparationDuration)
        {
            int ageRestriction = 0;

            if (deliveryOrder.Client.BirthDate.HasValue)
            {
                ageRestriction = DateTime.Now.Year - deliveryOrder.Client.BirthDate.Value.Year;
            }

            bool hasAlcohol = false;

            return new DeliveryDetails(100, preparationDuration, hasAlcohol, ageRestriction);
        }
    }
}
