/*
 * Common fields of delivery requests: request id, special instructions, target collection time and
 * tip, fixed after construction. Json.NET fills them through the protected constructor, and
 * derived types forward these four values to it.
 */
using Newtonsoft.Json;
using System;

namespace Resto.Front.Api.JustEatPlugin.Model.Base
{
	internal abstract class DeliveryBase
	{
		[JsonProperty("requestId")]
		public string RequestId { get; private set; }

		[JsonProperty("specialInstructions")]
		public string SpecialInstructions { get; private set; }

		[JsonProperty("targetCollectTime")]
		public DateTime TargetCollectTime { get; private set; }

		[JsonProperty("tip")]
		public int Tip { get; private set; }

		[JsonConstructor]
		protected DeliveryBase(string requestId, string specialInstructions, DateTime targetCollectTime, int tip)
		{
			RequestId = requestId;
			SpecialInstructions = specialInstructions;
			TargetCollectTime = targetCollectTime;
			Tip = tip;
		}
	}
}
