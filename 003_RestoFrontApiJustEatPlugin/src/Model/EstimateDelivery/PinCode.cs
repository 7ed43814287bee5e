/*
 * Mutable holder for a pin code type; Newtonsoft fills Type after calling the parameterless
 * constructor.
 */
using System;
using Newtonsoft.Json;

namespace Resto.Front.Api.JustEatPlugin.Model.EstimateDelivery
{
    class PinCode
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        public PinCode()
        {

        }
    }
}
