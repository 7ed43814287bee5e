/*
 * Base for one line of the item list: id, name, whole-number quantity and barcode. Unlike the
 * other model types, its properties have public setters.
 */
using Newtonsoft.Json;

namespace Resto.Front.Api.JustEatPlugin.Model.EstimateDelivery
{
    internal class ItemList
    {
        [JsonProperty("itemId")]
        public string ItemId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("quantity")]
        public int Quantity { get; set; }

        [JsonProperty("barcode")]
        public Barcode Barcode { get; set; }

        /// <summary>
        /// Protected so the ItemFactories subclasses can chain to it; Newtonsoft also uses it when
        /// it reads JSON.
        /// </summary>
        [JsonConstructor]
        protected ItemList(string itemId, string name, int quantity, Barcode barcode)
        {
            ItemId = itemId;

            Name = name;

            Quantity = quantity;

            Barcode = barcode;
        }

        internal static ItemList Create(string itemId, string name, int quantity, Barcode barcode) => new ItemList(itemId, name, quantity, barcode);
    }
}
