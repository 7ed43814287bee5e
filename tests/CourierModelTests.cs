/*
 * Checks how the courier plug-in turns host orders into courier-service data: item lines with
 * barcodes, the delivery request, and customer and delivery details. It also covers the plug-in's
 * JSON helper and its database store. Each test takes a fresh restaurant from the session tests'
 * Host, so it can edit orders freely. The database test writes to a shared store and uses new
 * Guids, so rows from other runs cannot match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FrontHost;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.JustEatPlugin.Extension;
using Resto.Front.Api.JustEatPlugin.Model;
using Resto.Front.Api.JustEatPlugin.Model.Deliver;
using Resto.Front.Api.JustEatPlugin.Model.EstimateDelivery;
using Resto.Front.Api.JustEatPlugin.Model.ItemFactories;
using Resto.Front.Api.JustEatPlugin.Service.Storages;
using Xunit;
using static Tests.AutoOpenCafeSessionTests;
using StoredOrder = Resto.Front.Api.JustEatPlugin.Service.Storages.DeliveryOrder;

namespace Tests
{
    public class CourierModelTests
    {
        private static Restaurant Restaurant() => AutoOpenCafeSessionTests.Host().Restaurant;

        /// <summary>
        /// Builds a modifier whose FastCode is derived from its name; these codes are not asserted
        /// here.
        /// </summary>
        private static ModifierItem Modifier(string name, decimal amount = 1, bool deleted = false) =>
            new ModifierItem { Product = new Product { Name = name, FastCode = name + "-code" }, Amount = amount, Deleted = deleted };

        [Fact]
        public void ItemLines_ModifiersFirstDeletedSkippedQuantitiesTruncated()
        {
            var product = Restaurant().DeliveryOrders[0].Products[0];
            // Amounts 2.5 and 1.5 show truncation: they come out as quantities 2 and 1. The
            // deleted Onion is left out, and modifiers come before the product line.
            product.Amount = 2.5m;
            product.AssignedModifiers = new List<IOrderModifierItem> { Modifier("Cheese", 1.5m), Modifier("Onion", 1, deleted: true) };

            var lines = OrderProductItem.FromOrderRootItem(product, "EAN13").ToList();

            Assert.Equal(new[] { "Cheese", "Burger" }, lines.Select(l => l.Name));
            Assert.Equal(new[] { 1, 2 }, lines.Select(l => l.Quantity));
            // The product line carries the item's Id and the product's FastCode as barcode value,
            // typed with the barcode kind passed in.
            Assert.Equal(product.Id.ToString(), lines[1].ItemId);
            Assert.Equal(("EAN13", "1001"), (lines[1].Barcode.Type, lines[1].Barcode.Value));
        }

        [Fact]
        public void ItemLines_CompoundCommonThenPrimaryModifiersThenHalvedLine()
        {
            var compound = Restaurant().DeliveryOrders[0].Compounds[0];
            // Line order: common modifiers, then the primary component's modifiers, then one line
            // for the primary product.
            compound.CommonModifiers = new List<IOrderModifierItem> { Modifier("Sauce") };
            ((CompoundComponent)compound.PrimaryComponent).Modifiers = new List<IOrderModifierItem> { Modifier("Olives") };

            var lines = CompoundPositionLine.FromOrderRootItem(compound, "EAN13").ToList();
            Assert.Equal(new[] { "Sauce", "Olives", "Pizza half A" }, lines.Select(l => l.Name));
            Assert.Equal((1, "3001"), (lines[2].Quantity, lines[2].Barcode.Value));

            // With a secondary component present, an Amount of 1 still gives quantity 1, not 0.
            compound.Amount = 1;
            Assert.Equal(1, CompoundPositionLine.FromOrderRootItem(compound, "EAN13").Last().Quantity);

            // Without a secondary component the line keeps the whole Amount, 2, still coded with
            // the primary product's 3001.
            compound.Amount = 2;
            compound.SecondaryComponent = null;
            var whole = CompoundPositionLine.FromOrderRootItem(compound, "EAN13").Last();
            Assert.Equal((2, "3001"), (whole.Quantity, whole.Barcode.Value));

            // A service has no product, so its single line has quantity 1 and an empty barcode
            // value.
            var service = ServicePositionLine.FromOrderRootItem(Restaurant().DeliveryOrders[0].Services[0], "EAN13").Single();
            Assert.Equal(("Packaging", 1, ""), (service.Name, service.Quantity, service.Barcode.Value));
        }

        [Fact]
        public void DeliverySend_CashMakesCodAndAmountsAreWholeHundredths()
        {
            var orders = Restaurant().DeliveryOrders;
            // FullSum 12.345 becomes 1234 hundredths, because 1234.5 is cut, not rounded.
            orders[1].FullSum = 12.345m;

            // A cash payment makes COD. The prepaid order's 2450 means 24.50, its number becomes
            // the vendor id, the tip passes through and its comment becomes the instructions. The
            // unpaid order is also sent as PREPAID.
            var prepaid = DeliverySend.Create(orders[0], Metadata.Create("store-1"), "request", 50);
            var cod = DeliverySend.Create(orders[1], Metadata.Create("store-1"), "request", 0);
            var unpaid = DeliverySend.Create(orders[2], Metadata.Create("store-1"), "request", 0);

            Assert.Equal(("PREPAID", 2450, "101", 50, "Ring twice"), (prepaid.PaymentType, prepaid.OrderValue, prepaid.VendorOrderId, prepaid.Tip, prepaid.SpecialInstructions));
            Assert.Equal(("COD", 1234), (cod.PaymentType, cod.OrderValue));
            Assert.Equal("PREPAID", unpaid.PaymentType);
        }

        [Fact]
        public void DeliveryAndDetails_TakeFirstEntriesAndTheBirthYear()
        {
            var orders = Restaurant().DeliveryOrders;
            var geolocation = Geolocation.Create(new List<double> { 4.9, 52.3 }, "Point");

            // Name, email and phone come from the first guest and the client's first contacts, and
            // the postal code is left empty.
            var full = Delivery.Create(orders[0], geolocation);
            Assert.Equal(("Ann", "ann@example.org", "+3100000001", "Main street 1", "Amsterdam", ""), (full.Name, full.EmailAddress, full.PhoneNumber, full.Address, full.City, full.PostalCode));

            // Without guests the name is null, and this order's client gives no email either.
            orders[2].Guests = new List<IGuest>();
            var sparse = Delivery.Create(orders[2], geolocation);
            Assert.Null(sparse.Name);
            Assert.Null(sparse.EmailAddress);

            // The age restriction counts the years since the client's birth year, 1990 here. An
            // order with no birth date gives 0, and the preparation duration passed in comes back
            // unchanged.
            Assert.Equal(DateTime.Now.Year - 1990, DeliveryDetails.Create(orders[0], 15).AgeRestriction);
            var details = DeliveryDetails.Create(orders[1], 20);
            Assert.Equal((0, 20, 100, false), (details.AgeRestriction, details.PreparationDuration, details.WeightGrams, details.HasAlcohol));
        }

        [Fact]
        public void TryParseJson_RefusesUnknownMembersNullAndBlank()
        {
            var host = AutoOpenCafeSessionTests.Host();

            // The member is spelt NumberofButtonPresses, as it appears in order data, and it still
            // fills NumberOfButtonPresses.
            Assert.True("{\"NumberofButtonPresses\":2,\"IsPressed\":true}".TryParseJson(out ButtonCache cache, out _));
            Assert.Equal((2, true), (cache.NumberOfButtonPresses, cache.IsPressed));

            // An unknown member fails the parse, sets the output to null, returns a message
            // starting with JSON Error, and logs it.
            Assert.False("{\"IsPressed\":true,\"Colour\":1}".TryParseJson(out cache, out var error));
            Assert.Null(cache);
            Assert.StartsWith("JSON Error:", error);
            Assert.True(Has(host, "[ERROR] JustEatPlugin :: JSON parse error"));

            // Literal null and blank input each fail with their own message instead of throwing.
            Assert.False("null".TryParseJson(out cache, out error));
            Assert.Equal("Error: Null DeserializeObject", error);

            Assert.False(" ".TryParseJson(out cache, out error));
            Assert.Equal("Input string is null or empty", error);
        }

        [Fact]
        public void Store_KeepsAnOrderAcrossContexts()
        {
            var id = Guid.NewGuid();
            var requestId = Guid.NewGuid();
            // Three separate contexts, so each step reads what the previous one saved to the
            // database rather than an entity still being tracked.
            using (var db = new PluginDbContext())
            {
                db.DeliveryOrders.Add(StoredOrder.Create(id, requestId, 7));
                db.SaveChanges();
            }
            using (var db = new PluginDbContext())
            {
                db.DeliveryOrders.Single(x => x.DeliveryOrderId == id).IsDelivered = true;
                db.SaveChanges();
            }
            using (var db = new PluginDbContext())
            {
                var row = db.DeliveryOrders.Single(x => x.DeliveryOrderId == id);
                Assert.Equal((requestId, 7, true), (row.StatusRequestId, row.OrderNumber, row.IsDelivered));
            }
        }
    }
}
