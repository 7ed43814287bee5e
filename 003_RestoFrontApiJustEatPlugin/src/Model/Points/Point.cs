/*
 * Wraps the list of collect points under the JSON name collectPoints; the list is stored as given
 * and may be null or empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Resto.Front.Api.JustEatPlugin.Model.Points
{
    internal sealed class Point
    {
        [JsonProperty("collectPoints")]
        public List<CollectPoint> CollectPoints { get; private set; }

        [JsonConstructor]
        private Point(List<CollectPoint> collectPoints)
        {
            CollectPoints = collectPoints;
        }

        internal static Point Create(List<CollectPoint> collectPoints) => new Point(collectPoints);
    }
}
