/*
 * Metadata attached to delivery requests and statuses, holding a store id serialized under the
 * JSON name store_id.
 */
using Newtonsoft.Json;

namespace Resto.Front.Api.JustEatPlugin.Model.Deliver
{
	internal class Metadata
	{
		[JsonProperty("store_id")]
		public string StoreId { get; private set; }

		[JsonConstructor]
		private Metadata(string storeId)
		{
			StoreId = storeId;
		}

		internal static Metadata Create(string storeId)
		{
			return new Metadata(storeId);
		}
	}
}
