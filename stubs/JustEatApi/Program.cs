// Stand-in for the courier service's HTTP API (an outside server): listens on 127.0.0.1 at the port
// given, issues tokens for one client id and secret, reads its collect points from
// collect-points.json, and computes estimates, bookings, statuses and cancellations from its input
// and its own state. A booking's status moves on one step per step time since booking.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JustEatApi
{
    public class CourierServer
    {
        /// <summary>No courier takes a delivery farther than this from its collect point.</summary>
        public const double MaxCourierKilometres = 30;

        private readonly string clientId, clientSecret;
        private readonly TimeSpan step;
        private readonly JArray collectPoints;
        private readonly HttpListener listener = new HttpListener();
        private readonly ConcurrentDictionary<string, DateTime> tokens = new ConcurrentDictionary<string, DateTime>();
        private readonly ConcurrentDictionary<string, Booking> estimates = new ConcurrentDictionary<string, Booking>();
        private readonly ConcurrentDictionary<string, Booking> bookings = new ConcurrentDictionary<string, Booking>();

        private class Booking
        {
            public double Kilometres;
            public DateTime Booked;
            public bool Cancelled;
            public JObject Estimate, Request;
        }

        public CourierServer(int port, string clientId, string clientSecret, TimeSpan step, string collectPointsFile)
        {
            this.clientId = clientId;
            this.clientSecret = clientSecret;
            this.step = step;
            collectPoints = (JArray)JObject.Parse(File.ReadAllText(collectPointsFile))["collectPoints"];
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        }

        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("usage: JustEatApi.exe <port> <clientId> <clientSecret> [secondsPerStatusStep]");
                return 2;
            }
            var server = new CourierServer(int.Parse(args[0]), args[1], args[2], TimeSpan.FromSeconds(args.Length > 3 ? double.Parse(args[3]) : 30),
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "collect-points.json"));
            server.Start();
            Console.WriteLine($"Courier service stand-in on http://127.0.0.1:{args[0]}/ (token: /token, API: /api). Enter ends it.");
            Console.ReadLine();
            server.Stop();
            return 0;
        }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        public void Stop() => listener.Close();

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception)
            {
                return;
            }

            int status;
            object reply;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream))
                    body = reader.ReadToEnd();
                (status, reply) = Handle(context.Request.HttpMethod, context.Request.Url.AbsolutePath, context.Request.Headers["Authorization"], body);
            }
            catch (Exception ex)
            {
                (status, reply) = (400, new { message = ex.Message });
            }
            Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.AbsolutePath} -> {status}");
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private (int, object) Handle(string method, string path, string authorization, string body)
        {
            if (method == "POST" && path == "/token")
            {
                var form = HttpUtility.ParseQueryString(body);
                if (form["client_id"] != clientId || form["client_secret"] != clientSecret)
                    return (401, new { message = "invalid client" });
                var token = Guid.NewGuid().ToString("N");
                tokens[token] = DateTime.UtcNow.AddMinutes(5);
                return (200, new Dictionary<string, object>
                {
                    ["access_token"] = token, ["expires_in"] = 300, ["refresh_expires_in"] = 0,
                    ["token_type"] = "Bearer", ["not-before-policy"] = 0, ["scope"] = "delivery"
                });
            }

            var bearer = authorization?.StartsWith("Bearer ") == true ? authorization.Substring(7) : "";
            if (!tokens.TryGetValue(bearer, out var expires) || expires < DateTime.UtcNow)
                return (401, new { message = "invalid token" });

            if (method == "GET" && path == "/api/collect-points")
                return (200, new { collectPoints });

            if (method == "POST" && path == "/api/estimates")
                return Estimate(JObject.Parse(body));

            if (method == "POST" && path == "/api/deliveries")
            {
                var request = JObject.Parse(body);
                var requestId = (string)request["requestId"];
                if (requestId == null || !estimates.TryRemove(requestId, out var booking))
                    return (404, new { message = $"no estimate {requestId}" });
                booking.Booked = DateTime.UtcNow;
                booking.Request = request;
                bookings[requestId] = booking;
                return (200, new
                {
                    requestId, collect = booking.Estimate["collect"], delivery = booking.Estimate["delivery"],
                    targetCollectTime = request["targetCollectTime"], specialInstructions = request["specialInstructions"], tip = request["tip"]
                });
            }

            if (method == "GET" && path.StartsWith("/api/deliveries/"))
            {
                var requestId = path.Substring("/api/deliveries/".Length);
                if (!bookings.TryGetValue(requestId, out var booking))
                    return (404, new { message = $"no delivery {requestId}" });
                return (200, new
                {
                    status = Status(booking), orderId = requestId, vendorOrderId = booking.Request["vendorOrderId"],
                    orderTrackerURL = $"/track/{requestId}", timestamp = DateTime.UtcNow, deliveryId = requestId,
                    deliveryProperties = new { isReturn = false }, metadata = booking.Request["metadata"]
                });
            }

            if (method == "POST" && path == "/api/deliveries/cancel")
            {
                var requestId = (string)JObject.Parse(body)["requestId"];
                if (requestId == null || !bookings.TryGetValue(requestId, out var booking))
                    return (404, new { message = $"no delivery {requestId}" });
                var state = Status(booking);
                if (state == "DELIVERED" || state == "CANCELLED")
                    return (409, new { message = $"delivery {requestId} is {state}" });
                booking.Cancelled = true;
                return (200, new { message = $"Delivery {booking.Request["vendorOrderId"]} cancelled.", requestId });
            }

            return (404, new { message = "unknown path " + path });
        }

        private (int, object) Estimate(JObject estimate)
        {
            var point = collectPoints.FirstOrDefault(p => (string)p["id"] == (string)estimate["collect"]?["collectPointId"]);
            var coordinates = estimate["delivery"]?["geolocation"]?["coordinates"]?.Values<double>().ToList();
            if (point == null || coordinates == null || coordinates.Count != 2)
                return (400, new { message = "unknown collect point or no delivery coordinates" });

            var kilometres = Distance((double)point["latitude"], (double)point["longitude"], coordinates[1], coordinates[0]);
            var requestId = Guid.NewGuid().ToString();
            estimates[requestId] = new Booking { Kilometres = kilometres, Estimate = estimate };
            var collectTime = DateTime.UtcNow.AddMinutes((int?)estimate["deliveryDetails"]?["preparationDuration"] ?? 0);
            return (200, new
            {
                requestId,
                dynamicDeliveryFee = 250 + 100 * (int)Math.Ceiling(kilometres),
                dynamicDeliveryFeeRule = "250 + 100 per started km",
                estimatedEarliestCollectTime = collectTime,
                estimatedEarliestDeliverTime = collectTime.AddMinutes(3 * kilometres)
            });
        }

        /// <summary>Accepted, collected, then delivered, one step each; too far: searching, then not found.</summary>
        private string Status(Booking booking)
        {
            if (booking.Cancelled)
                return "CANCELLED";
            var steps = (DateTime.UtcNow - booking.Booked).Ticks / Math.Max(1, step.Ticks);
            if (booking.Kilometres > MaxCourierKilometres)
                return steps < 1 ? "SEARCHING_COURIER" : "COURIER_NOT_FOUND";
            return steps < 1 ? "ACCEPTED" : steps < 2 ? "COLLECTED" : "DELIVERED";
        }

        private static double Distance(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            double Radians(double degrees) => degrees * Math.PI / 180;
            var a = Math.Pow(Math.Sin(Radians(latitude2 - latitude1) / 2), 2)
                + Math.Cos(Radians(latitude1)) * Math.Cos(Radians(latitude2)) * Math.Pow(Math.Sin(Radians(longitude2 - longitude1) / 2), 2);
            return 6371 * 2 * Math.Asin(Math.Sqrt(a));
        }
    }
}
