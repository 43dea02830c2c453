/*
 * Drives the product view and the manager helper that the ticketing customizer creates for buying
 * tickets. Product builds a test product. Its levels become top-level configurable options with
 * null values. Each variant becomes a child product whose options are parsed from "key=value"
 * pairs and whose custom options are the named ones. The view is then steered through its pickers,
 * relation keys, stop replies and journey data. The tests read the shopping cart item, the price
 * label and the raised events. MentzTicketingManager.Clock and the system time zone are static and
 * shared, so every test that changes them restores them in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Evletro.Common.Efa.Basic;
using Com.Evletro.Common.Efa.Http.Point;
using Com.Evletro.Common.Efa.MentzTicketing;
using Com.Evletro.Common.Efa.MentzTicketing.Data;
using Com.Evletro.Common.Efa.MentzTicketing.Views;
using Com.Evletro.Common.Efa.MentzTicketing.Views.ConfigurableOptions;
using Com.Evletro.Common.Efa.MentzTicketing.Views.CustomOptions;
using Com.Evletro.Common.Ticketing;
using Com.Evletro.Common.Util;
using Xamarin.Forms;
using Xunit;

namespace PelnoTec.Tests
{
    [Collection("App")]
    public class TicketShopTests
    {
        private static TicketingCustomizer Customizer => AppConfig.Instance.Ticketing_Customizer;

        public TicketShopTests(AppFixture app)
        {
        }

        private static MentzTicketingConfigurableOption Option(string key, string value)
        {
            // Value and DetailedValue get the same value; a null value marks a level that is not
            // chosen yet.
            return new MentzTicketingConfigurableOption { Key = key, Value = value, DetailedValue = value };
        }

        /// <summary>
        /// A product whose levels are the given keys; each variant is "key=value" pairs and a price.
        /// </summary>
        private static MentzTicketingProduct Product(string name, string[] levels, string[] customOptions, params (string options, decimal price)[] variants)
        {
            // Every test product has the same provider, "westf".
            var product = new MentzTicketingProduct { Name = name, Provider = "westf", ConfigurableOptions = levels.Select(l => Option(l, null)).ToList() };
            foreach (var variant in variants)
            {
                product.ChildProducts.Add(new MentzTicketingChildProduct
                {
                    ParentProduct = product,
                    Price = variant.price,
                    ConfigurableOptions = variant.options.Split(',').Select(o => o.Split('=')).ToDictionary(o => o[0], o => Option(o[0], o[1])),
                    CustomOptions = customOptions.Select(c => new MentzTicketingCustomOption { Name = c, Type = c == "validFrom" ? "date" : null }).ToList()
                });
            }
            // A product called with no variants has no child products, which the "Guthaben" case
            // relies on.
            return product;
        }

        /// <summary>
        /// The tests rely on these content positions: child 1 is the grid of level pickers, child 2
        /// holds the custom-option views, and child 4 is the price label.
        /// </summary>
        private static StackLayout Layout(MentzTicketingProductView view) => (StackLayout)view.Content;

        private static Picker LastPicker(MentzTicketingProductView view)
        {
            // Levels are offered one at a time, so the last option view in the grid holds the
            // picker for the level being chosen now.
            return (Picker)((Grid)Layout(view).Children[1]).Children.OfType<MentzTicketingConfigurableOptionView>().Last().Content;
        }

        private static Label Price(MentzTicketingProductView view) => (Label)Layout(view).Children[4];

        [Fact]
        public void ChoosingOptionsNarrowsLevelByLevelUntilThePriceShows()
        {
            MentzTicketingProductView view = Customizer.CreateMentzTicketingProductView();
            view.ShowProduct(Product("Einzelticket", new[] { "preisstufe", "klasse" }, new[] { "validFrom" },
                ("preisstufe=A,klasse=1", 1m), ("preisstufe=A,klasse=2", 2m), ("preisstufe=B,klasse=1", 3m), ("preisstufe=B,klasse=2", 4m)));

            // Index 1 on the first level picks preisstufe "B", after which the next level offers
            // klasse "1" and "2".
            LastPicker(view).SelectedIndex = 1;
            Assert.Equal(new[] { "1", "2" }, LastPicker(view).ItemsSource.Cast<string>());
            // Choosing klasse "2" leaves only the B/2 variant, so its price of 4 is shown.
            LastPicker(view).SelectedIndex = 1;

            Assert.Equal("B", view.CurrentShoppingCartItem.ChildProduct.ConfigurableOptions["preisstufe"].Value);
            // Once a variant is fixed, validFrom starts as "-1" and one date view is added for it.
            Assert.Equal("-1", view.CurrentShoppingCartItem.CustomOptions["validFrom"]);
            Assert.IsAssignableFrom<MentzTicketingDateTimeCustomOptionView>(Assert.Single(((StackLayout)Layout(view).Children[2]).Children));
            Assert.True(Price(view).IsVisible);
            Assert.Equal("4.00 €", Price(view).Text);

            var grid = (Grid)Layout(view).Children[1];
            ((Picker)grid.Children.OfType<MentzTicketingConfigurableOptionView>().First().Content).SelectedIndex = 0;
            // The grid still has four children, so the picker for the second level stays in place.
            Assert.Equal(4, grid.Children.Count);
            Assert.Empty(((StackLayout)Layout(view).Children[2]).Children);
            Assert.False(Price(view).IsVisible);
            LastPicker(view).SelectedIndex = 0;
            // Picking klasse "1" again settles on A/1, which costs 1.
            Assert.Equal("1.00 €", Price(view).Text);

            MentzTicketingProduct zoned = Product("Einzelticket", new[] { "zonen" }, new string[0], ("zonen=1", 1m), ("zonen=2", 2m));
            // A descriptor is attached to the only level, so its view appears in the picker grid.
            zoned.Descriptors = new Dictionary<MentzTicketingConfigurableOption, IMentzTicketingDescriptor> { { zoned.ConfigurableOptions[0], new MentzTicketingDescriptor { ConcernedConfigurableOption = zoned.ConfigurableOptions[0] } } };
            view.ShowProduct(zoned);
            ((Button)((StackLayout)((Grid)Layout(view).Children[1]).Children.OfType<MentzTicketingDescriptorView>().Single().Content).Children[1]).SendClicked();
            Assert.Equal("2.00 €", Price(view).Text);

            // A product with no levels and no variants gives no cart item and a hidden price.
            view.ShowProduct(Product("Guthaben", new string[0], new string[0]));
            Assert.Null(view.CurrentShoppingCartItem);
            Assert.False(Price(view).IsVisible);
        }

        [Fact]
        public void RelationKeyOrStopReplyPicksTheVariantOfItsPriceLevel()
        {
            MentzTicketingProductView view = Customizer.CreateMentzTicketingProductView();
            var errors = new List<string>();
            view.Error += (sender, error) => errors.Add(error.MessageOverride);
            // The product's only level is klasse, but the variants also differ by preisstufe.
            // After klasse is chosen, two variants remain and no price is shown.
            view.ShowProduct(Product("Einzelticket", new[] { "klasse" }, new[] { "relationId" }, ("klasse=1,preisstufe=A", 1m), ("klasse=1,preisstufe=B", 2m)));
            LastPicker(view).SelectedIndex = 0;
            Assert.False(Price(view).IsVisible);

            // The key's price level "B" selects the variant priced 2, and the key's ID goes into
            // relationId.
            view.SetRelationKey(new RelationKey { ID = "12", PriceLevel = "B" });
            Assert.Equal("2.00 €", Price(view).Text);
            Assert.Equal("12", view.CurrentShoppingCartItem.CustomOptions["relationId"]);

            // Price level "C" matches no variant, so the view raises Error with the hint key as
            // its message.
            view.SetRelationKey(new RelationKey { ID = "13", PriceLevel = "C" });
            Assert.Equal(new[] { "MentzTicketing_Hint_NoRelationIdFound" }, errors);

            var stop = new Odv();
            stop.AdditionalStopInfo.RelationKeys.Add(new RelationKey { ID = "14", PriceLevel = "A", Zones = new List<string> { "1101", "1102" } });
            // The stop reply's relation key has level "A", so it selects the variant priced 1 and
            // writes its ID, without a new error.
            view.OnResponseReceived(new StopZoneRequest { Odv = stop });
            Assert.Equal("1.00 €", Price(view).Text);
            Assert.Equal("14", view.CurrentShoppingCartItem.CustomOptions["relationId"]);
            Assert.Single(errors);

            // Here the single variant has no klasse option at all. Both the stop reply and a later
            // relation key still write relationId, and the last one wins.
            view.ShowProduct(Product("Einzelticket", new[] { "klasse" }, new[] { "relationId" }, ("preisstufe=A", 3m)));
            view.OnResponseReceived(new StopZoneRequest { Odv = stop });
            Assert.Equal("14", view.CurrentShoppingCartItem.CustomOptions["relationId"]);
            view.SetRelationKey(new RelationKey { ID = "12", PriceLevel = "A" });
            Assert.Equal("12", view.CurrentShoppingCartItem.CustomOptions["relationId"]);
            Assert.Equal("3.00 €", Price(view).Text);
            Assert.Single(errors);
        }

        [Fact]
        public void StopReplyFillsTheOriginZoneOfTheProvidersNetUnlessZonesSpanTwoAreas()
        {
            MentzTicketingProductView view = Customizer.CreateMentzTicketingProductView();
            var errors = new List<string>();
            view.Error += (sender, error) => errors.Add(error.MessageOverride);
            // The variant is fixed at once, so only the originZoneId custom option is left to
            // fill.
            view.ShowProduct(Product("Einzelticket", new[] { "klasse" }, new[] { "originZoneId" }, ("klasse=1", 1m)));
            LastPicker(view).SelectedIndex = 0;

            var stop = new Odv();
            stop.AdditionalStopInfo.RelationKeys.Add(new RelationKey { Net = "mvg", ZoneFrom = "1101", Zones = new List<string> { "1101", "1102" } });
            view.OnResponseReceived(new StopZoneRequest { Odv = stop });
            // With zones "1101" and "1102", the key's ZoneFrom becomes the origin zone, even
            // though the key's Net differs from the product provider.
            Assert.Equal("1101", view.CurrentShoppingCartItem.CustomOptions["originZoneId"]);
            Assert.Empty(errors);

            stop.AdditionalStopInfo.RelationKeys[0].Zones.Add("2201");
            view.OnResponseReceived(new StopZoneRequest { Odv = stop });
            // After "2201" is added to the same key's zones, the reply no longer sets a zone. It
            // raises the NoZonesAtStop hint instead.
            Assert.Equal(new[] { "MentzTicketing_Hint_NoZonesAtStop" }, errors);
        }

        [Fact]
        public void ProductOnlySoldWithATripAsksForOneUnlessItCameFromATrip()
        {
            MentzTicketingProduct product = Product("Einzelticket", new string[0], new string[0], ("klasse=1", 5m));
            // The flag sits on the child product, and the view checks it when the product is
            // shown.
            product.ChildProducts[0].IsOnlyFromJourneyPlanner = true;
            MentzTicketingProductView view = Customizer.CreateMentzTicketingProductView();
            int journeyRequests = 0;
            view.JourneyRequestRequired += (sender, e) => journeyRequests++;

            view.ShowProduct(product);
            // Shown on its own, the product raises JourneyRequestRequired once and hides the
            // price.
            Assert.Equal(1, journeyRequests);
            Assert.False(Price(view).IsVisible);

            // Shown with product data built from a ticket and a trip, it raises no further request
            // and shows the price of 5.
            view.ShowProduct(product, Customizer.CreateMentzTicketingManagerHelper().CreateProductData(product.ChildProducts[0], new Ticket(), new Trip()));
            Assert.Equal(1, journeyRequests);
            Assert.Equal("5.00 €", Price(view).Text);
        }

        [Fact]
        public void SubscriptionRunsToTheMonthEndInTheSystemTimeZoneOnlyWhenStartedBeforeThe16th()
        {
            MentzTicketingConfig config = AppConfig.Instance.MentzTicketingConfig;
            // This custom zone has a fixed one-hour offset and no daylight-saving rules, so every
            // conversion below moves by exactly one hour.
            config.MentzTicketing_SystemTimeZone = TimeZoneInfo.CreateCustomTimeZone("UTC+1", TimeSpan.FromHours(1), "UTC+1", "UTC+1");
            MentzTicketingManager.Clock = () => new DateTime(2025, 3, 16, 8, 0, 0);
            try
            {
                MentzTicketingProduct product = Product("Abo", new string[0], new[] { "validFrom" }, ("klasse=1", 50m));
                product.IsSubscriptionTicket = true;
                MentzTicketingProductView view = Customizer.CreateMentzTicketingProductView();
                view.ShowProduct(product);
                // Before a date is picked, a subscription leaves both validFrom and validUntil
                // null.
                Assert.Null(view.CurrentShoppingCartItem.CustomOptions["validFrom"]);
                Assert.Null(view.CurrentShoppingCartItem.CustomOptions["validUntil"]);

                var dateView = (ContentView)((StackLayout)Layout(view).Children[2]).Children[0];
                ((DatePicker)((StackLayout)dateView.Content).Children[1]).Date = new DateTime(2025, 3, 3);
                // The picked day starts at local midnight, which is 23:00 UTC on the previous day.
                // The end is the last second of that month in local time, which is 22:59:59 UTC.
                Assert.Equal("2025-03-02T23:00:00Z", view.CurrentShoppingCartItem.CustomOptions["validFrom"]);
                Assert.Equal("2025-03-31T22:59:59Z", view.CurrentShoppingCartItem.CustomOptions["validUntil"]);
            }
            finally
            {
                config.MentzTicketing_SystemTimeZone = TimeZoneInfo.Utc;
                MentzTicketingManager.Clock = () => DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Each row gives the clock time, the product, the expected validFrom and an optional
        /// validUntil. The 4-StundenTicket mostly starts at the current time. On a Sunday before
        /// 03:00 and on the evening before a holiday, it also ends at 03:00. At Sunday 05:00 it is
        /// moved to 09:00. Other products get "-1" and no end.
        /// </summary>
        [Theory]
        [InlineData("2024-03-06 10:00", "4-StundenTicket", "2024-03-06T10:00:00Z", null)] // weekday
        [InlineData("2024-03-09 08:00", "4-StundenTicket", "2024-03-09T08:00:00Z", null)] // Saturday
        [InlineData("2024-03-08 23:30", "4-StundenTicket", "2024-03-08T23:30:00Z", null)] // Friday night
        [InlineData("2024-03-10 23:30", "4-StundenTicket", "2024-03-10T23:30:00Z", null)] // night before a weekday
        [InlineData("2024-03-10 02:00", "4-StundenTicket", "2024-03-10T02:00:00Z", "2024-03-10T03:00:00Z")] // Sunday before 03:00
        [InlineData("2024-03-10 05:00", "4-StundenTicket", "2024-03-10T09:00:00Z", null)] // Sunday morning
        [InlineData("2024-03-10 12:00", "4-StundenTicket", "2024-03-10T12:00:00Z", null)] // Sunday later
        [InlineData("2024-12-24 23:30", "4-StundenTicket", "2024-12-24T23:30:00Z", "2024-12-25T03:00:00Z")] // night before a holiday
        [InlineData("2024-03-10 05:00", "Einzelticket", "-1", null)]
        public void FourHourTicketStartsByTimeOfDay(string now, string productName, string validFrom, string validUntil)
        {
            MentzTicketingManager.Clock = () => DateTime.Parse(now);
            try
            {
                var values = new Dictionary<string, string>();
                MentzTicketingChildProduct child = Product(productName, new string[0], new[] { "validFrom" }, ("klasse=1", 5m)).ChildProducts[0];
                // The callback stores every option name and value that the view reports while it
                // is being built. validUntil appears only in the rows where the view sets it.
                Customizer.CreateMentzTicketingDateTimeCustomOptionView(child, child.CustomOptions[0], (sender, e) => values[e.Name] = e.Value);

                Assert.Equal(validFrom, values["validFrom"]);
                // A missing validUntil becomes null so that it can be compared with the row's
                // null.
                Assert.Equal(validUntil, values.TryGetValue("validUntil", out string until) ? until : null);
            }
            finally
            {
                MentzTicketingManager.Clock = () => DateTime.UtcNow;
            }
        }

        [Fact]
        public void TicketDataFromATrip()
        {
            // The custom options are listed in the order validFrom, relationId, originZoneId,
            // passenger, and the assertion on data.CustomOptions.Values follows that order.
            MentzTicketingChildProduct child = Product("Einzelticket", new string[0], new[] { "validFrom", "relationId", "originZoneId", "passenger" }, ("klasse=1", 5m)).ChildProducts[0];
            var ticket = new Ticket { TrafficNetworkId = "westf", Units = "A1" };
            ticket.RelationKeys.Add(new RelationKey { ID = "12", Name = "North" });
            ticket.RelationKeys.Add(new RelationKey { ID = "14" });
            // The departure stamp is built as the tick count divided by ticks per millisecond, so
            // it counts milliseconds from DateTime.MinValue.
            var trip = new Trip { PlannedDepartureStamp = new DateTime(2024, 3, 6, 10, 15, 0).Ticks / TimeSpan.TicksPerMillisecond, TariffZones = new List<string> { "1101", "1102" } };

            MentzTicketingProductData data = Customizer.CreateMentzTicketingManagerHelper().CreateProductData(child, ticket, trip);

            // validFrom is the planned departure written as UTC. Relation keys are joined with ";"
            // as "ID#Name", with "#Name" left out when a key has no name. originZoneId and
            // passenger stay null.
            Assert.Equal(new[] { "2024-03-06T10:15:00Z", "12#North;14", null, null }, data.CustomOptions.Values);
            // net comes from the ticket's network ID, zones are the trip's tariff zones joined
            // with ";", and pricelevel comes from the ticket's Units.
            Assert.Equal(new Dictionary<string, string> { { "net", "westf" }, { "zones", "1101;1102" }, { "pricelevel", "A1" } }, data.AdditionalData);
        }

        [Fact]
        public void RelationAndZoneValuesFollowTheTicketsKeysAndTheProductsOptions()
        {
            var helper = Customizer.CreateMentzTicketingManagerHelper();
            var trip = new Trip { TariffZones = new List<string> { "1101", "1102" } };
            MentzTicketingChildProduct relationProduct = Product("Einzelticket", new string[0], new[] { "relationId" }, ("klasse=1", 5m)).ChildProducts[0];
            var ticket = new Ticket();
            // A ticket with no relation keys gives a null relationId.
            Assert.Null(helper.CreateProductData(relationProduct, ticket, trip).CustomOptions.Values.Single());
            ticket.RelationKeys.Add(new RelationKey { ID = "12", Name = "North" });
            Assert.Equal("12#North", helper.CreateProductData(relationProduct, ticket, trip).CustomOptions.Values.Single());

            MentzTicketingChildProduct zoneProduct = Product("Einzelticket", new string[0], new[] { "originZoneId", "originZoneName" }, ("klasse=1", 5m)).ChildProducts[0];
            // With the trip's zones, both originZoneId and originZoneName take the first zone,
            // "1101".
            Assert.Equal(new[] { "1101", "1101" }, helper.CreateProductData(zoneProduct, ticket, trip).CustomOptions.Values);
            MentzTicketingProductData noZones = helper.CreateProductData(zoneProduct, ticket, new Trip());
            // A trip without zones leaves both values null and adds no "zones" entry.
            Assert.Equal(new string[] { null, null }, noZones.CustomOptions.Values);
            Assert.False(noZones.AdditionalData.ContainsKey("zones"));
            // An empty zone list behaves the same as having no list.
            Assert.Equal(new string[] { null, null }, helper.CreateProductData(zoneProduct, ticket, new Trip { TariffZones = new List<string>() }).CustomOptions.Values);
        }
    }
}
