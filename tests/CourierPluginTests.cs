using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FrontHost;
using JustEatApi;
using Resto.Front.Api.JustEatPlugin;
using Resto.Front.Api.JustEatPlugin.Service.Storages;
using Xunit;
using static Tests.AutoOpenCafeSessionTests;
using CourierSettings = Resto.Front.Api.JustEatPlugin.Properties.Settings;
using StoredOrder = Resto.Front.Api.JustEatPlugin.Service.Storages.DeliveryOrder;

namespace Tests
{
    public class CourierPluginTests
    {
        /// <summary>
        /// Field initializers run before the static constructor body, so the server below starts on
        /// this port.
        /// </summary>
        private static readonly int Port = FreePort();

        /// <summary>
        /// Started once for all tests, with the same client secret that Start writes into the
        /// settings and the collect points read from collect-points.json.
        /// </summary>
        static CourierPluginTests() =>
            new CourierServer(Port, "front-plugin", "s3cret", TimeSpan.FromSeconds(1), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "collect-points.json")).Start();

        private static int FreePort()
        {
            // Port 0 lets the system pick a free port, and the listener is stopped again so the
            // server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>The plug-in as the host creates it, pointed at the courier stand-in.</summary>
        internal static (Operations host, JustEatFrontPlugin plugin) Start(Action<Restaurant> change = null, params (string name, object value)[] settings)
        {
            var host = AutoOpenCafeSessionTests.Host(change);
            // Reload undoes earlier overrides before the settings for this server are written, and
            // the test's own name/value pairs then take precedence over them.
            CourierSettings.Default.Reload();
            CourierSettings.Default["ClientSecret"] = "s3cret";
            CourierSettings.Default["URLAPI"] = $"http://127.0.0.1:{Port}/api";
            CourierSettings.Default["URLAuthentication"] = $"http://127.0.0.1:{Port}/token";
            foreach (var (name, value) in settings)
                CourierSettings.Default[name] = value;
            // Constructing the plug-in starts it. A failed start is logged and still returns an
            // object to dispose.
            return (host, new JustEatFrontPlugin());
        }

        private static StoredOrder Row(Operations host, int number)
        {
            // Finds the order by number in this host's restaurant, then returns its newest stored
            // row by Id, or null when none was stored.
            var id = host.Restaurant.DeliveryOrders.First(o => o.Number == number).Id;
            using (var db = new PluginDbContext())
                return db.DeliveryOrders.Where(x => x.DeliveryOrderId == id).OrderByDescending(x => x.Id).FirstOrDefault();
        }

        [Fact]
        public void Start_AddsButtonsAndDisposeRemovesThem_AnEmptySettingFailsTheStart()
        {
            var (host, plugin) = Start();
            Assert.True(Has(host, "[NOTIFICATION] (JustEat) The courier plug-in started successfully."));
            // Dispose removes the buttons, so pressing one throws as for an unknown button.
            plugin.Dispose();
            Assert.Throws<InvalidOperationException>(() => host.PressOrderButton("Call courier", 101));

            // An empty URLAPI stops the start with a message naming the setting, and no button is
            // added.
            var (failed, failedPlugin) = Start(null, ("URLAPI", ""));
            using (failedPlugin)
            {
                Assert.True(Has(failed, "[ERROR MESSAGE] (JustEat) The courier plug-in failed to start. URLAPI is empty: set it in the plug-in's configuration."));
                Assert.Throws<InvalidOperationException>(() => failed.PressOrderButton("Call courier", 101));
            }
        }

        [Fact]
        public void CallCourier_BooksStoresAndMarksTheOrder()
        {
            var (host, plugin) = Start();
            using (plugin)
                host.PressOrderButton("Call courier", 101);

            // After a successful call the row exists but is not delivered, and the order's data
            // records the press: IsPressed is true and the count is still 0.
            Assert.True(Has(host, "[NOTIFICATION] (JustEat) Call courier: 101"));
            Assert.False(Row(host, 101).IsDelivered);
            Assert.Equal("{\"NumberofButtonPresses\":0,\"IsPressed\":true}", host.Restaurant.DeliveryOrders[0].Data["JustEatPlugin.ButtonCache"]);
        }

        [Theory]
        [InlineData("courier", "Another courier is selected for this delivery order.")]
        [InlineData("guests", "The customer information (name and phone) is missing.")]
        [InlineData("address", "The delivery address is invalid.")]
        [InlineData("coordinates", "The delivery address has no coordinates.")]
        public void CallCourier_RefusesAnIncompleteOrder(string missing, string message)
        {
            // Each case breaks one requirement on order 101, and the plug-in refuses before
            // anything is stored.
            var (host, plugin) = Start(r =>
            {
                var order = r.DeliveryOrders[0];
                if (missing == "courier") order.Courier = new User { Name = "Other" };
                if (missing == "guests") order.Guests = new System.Collections.Generic.List<Resto.Front.Api.Data.Orders.IGuest>();
                if (missing == "address") ((Address)order.Address).Line1 = " ";
                if (missing == "coordinates") ((Address)order.Address).Latitude = null;
            });
            using (plugin)
                host.PressOrderButton("Call courier", 101);

            Assert.True(Has(host, "[ERROR MESSAGE] (JustEat) " + message));
            Assert.Null(Row(host, 101));
        }

        [Fact]
        public void CallCourier_ReportsARefusedTokenAndAnUnknownCollectPoint()
        {
            // A wrong secret makes the token endpoint answer 401. A collect point the server does
            // not know fails the booking request, and no row is stored.
            var (host, plugin) = Start(null, ("ClientSecret", "wrong"));
            using (plugin)
                host.PressOrderButton("Call courier", 101);
            Assert.True(Has(host, "[ERROR MESSAGE] (JustEat) Failed to renew the courier service's access token. 401"));

            (host, plugin) = Start(null, ("CollectPointId", "99"));
            using (plugin)
                host.PressOrderButton("Call courier", 101);
            Assert.True(Has(host, "[ERROR MESSAGE] (JustEat) Error getting a response from the courier service. CollectPointId 99?"));
            Assert.Null(Row(host, 101));
        }

        [Fact]
        public void CancelCourier_AsksCancelsAndStopsAtTheMaximum()
        {
            // With the maximum at 1, a second cancellation of the same order is refused.
            var (host, plugin) = Start(null, ("MaximumAllowedNumberOfCourierCancellations", 1));
            using (plugin)
            {
                host.PressOrderButton("Call courier", 102);
                // Answer decides the host's confirmation question: false leaves the courier
                // booked, true goes ahead with the cancellation.
                host.Answer = _ => false;
                host.PressOrderButton("Cancel courier", 102);
                Assert.False(Has(host, "cancelled"));

                host.Answer = _ => true;
                host.PressOrderButton("Cancel courier", 102);
                Assert.True(Has(host, "[NOTIFICATION] (JustEat) Delivery 102 cancelled."));
                // A confirmed cancel counts one press and clears IsPressed.
                Assert.Equal("{\"NumberofButtonPresses\":1,\"IsPressed\":false}", host.Restaurant.DeliveryOrders[1].Data["JustEatPlugin.ButtonCache"]);

                host.PressOrderButton("Call courier", 102);
                host.PressOrderButton("Cancel courier", 102);
                Assert.True(Has(host, "[ERROR MESSAGE] (JustEat) The maximum allowed number of courier cancellations has been reached for this order."));
            }
        }

        [Fact]
        public void Status_DeliveredOrderIsMarked_TooFarOpensTheErrorWindow()
        {
            var (host, plugin) = Start();
            using (plugin)
            {
                // Order 101 is expected to be reported delivered and order 103 to be too far away,
                // and each log line gets up to twelve seconds.
                host.PressOrderButton("Call courier", 101);
                host.PressOrderButton("Call courier", 103);
                Assert.True(WaitFor(host, "JustEatPlugin :: delivery 101 delivered.", 12));
                // WPF does not run under Mono: the window service is reached and its failure logged.
                Assert.True(WaitFor(host, "JustEatPlugin :: delivery 103: The delivery info window for 103 could not be opened", 12));
            }
            // Checked after Dispose: the delivered status was written to the database.
            Assert.True(Row(host, 101).IsDelivered);
        }

        [Fact]
        public void Status_ExpiredEntryLeavesTheCacheUnasked()
        {
            // With TimeDeliveryByCourierSeconds at 0 the cached entry is already expired. During
            // the 4.5 s wait no status is asked for, and nothing is marked delivered.
            var (host, plugin) = Start(null, ("TimeDeliveryByCourierSeconds", 0));
            using (plugin)
            {
                host.PressOrderButton("Call courier", 101);
                Thread.Sleep(4500);
            }
            Assert.False(Has(host, "delivered"));
            Assert.False(Row(host, 101).IsDelivered);
        }
    }
}
