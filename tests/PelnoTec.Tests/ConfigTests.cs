/*
 * Checks what the app's start-up put into the shared CompanionAppConfig and related singletons:
 * the settings screen's groups and entries, how a switch or picker reaches the stored profile, and
 * the mode colours, realtime display, map draw classes and parking parameters. All tests are in
 * the "App" collection, so they share the app that AppFixture starts once, and with parallel runs
 * turned off they run one after another. Settings are looked up by key through Setting, and
 * written values are read back through ProfileManager.
 */
using System.Collections.Generic;
using System.Linq;
using Com.Evletro.Common.Maps;
using Com.Evletro.Common.Profile;
using Com.Evletro.Common.Rating;
using Com.Evletro.Common.Util;
using Com.Evletro.Common.Util.Config;
using Com.Evletro.Common.Views.Settings;
using Com.Evletro.Companion.Efa.Content;
using Com.Evletro.Companion.Util;
using Xunit;

namespace PelnoTec.Tests
{
    [Collection("App")]
    public class ConfigTests
    {
        /// <summary>
        /// A cast, not "as": if the app's config is not a CompanionAppConfig, every use throws an
        /// InvalidCastException here rather than failing later on a null.
        /// </summary>
        private static CompanionAppConfig Config => (CompanionAppConfig)AppConfig.Instance;

        /// <summary>
        /// xUnit builds a new instance for each test, so clearing here makes every test start from
        /// the defaults, even after another test stored a value such as a cycle speed of 20.
        /// </summary>
        public ConfigTests(AppFixture app)
        {
            AppFixture.ClearSettings();
        }

        private static SettingsKeyValue Setting(string key)
        {
            // Flatten reaches nested entries too, and top-level entries that are not groups are
            // skipped; an unknown key throws from First instead of giving null.
            return Config.Settings.OfType<SettingsGroup>().SelectMany(g => SettingsKeyValue.Flatten(g.Children)).First(s => s.Key == key);
        }

        [Fact]
        public void SettingsScreenHoldsTheGroupsInOrderWithTheirEntries()
        {
            // Cast, unlike the OfType in Setting, fails if any top-level entry is not a
            // SettingsGroup, so this also checks that every entry is a group.
            var groups = Config.Settings.Cast<SettingsGroup>().ToList();
            Assert.Equal(new[] { "SettingsGroup_Privacy", "SettingsGroup_AppSettings", "SettingsGroup_AllowedMeansOfTransport",
                "SettingsGroup_FootwalkOptions", "SettingsGroup_ITOptions", "SettingsGroup_Mobility", "SettingsGroup_Miscellaneous",
                "SettingsGroup_Language" }, groups.Select(g => g.Title));
            Assert.Equal(new[] { "UseAnalytics", "AppRatingsHelper_Config_UserEnabled" }, groups[0].Children.Cast<SettingsKeyValue>().Select(s => s.Key));
            // The modes are in screen order, not sorted: 14 comes after 16.
            Assert.Equal(new[] { "routeType", "inclMOT_0", "inclMOT_1", "inclMOT_2", "inclMOT_3", "inclMOT_5", "inclMOT_8", "inclMOT_16", "inclMOT_14" },
                groups[2].Children.Cast<SettingsKeyValue>().Select(s => s.Key));
            // Defaults are held as strings, so this mode starts switched off.
            Assert.Equal("false", Setting("inclMOT_16").DefaultValue);
            Assert.Equal(new[] { "changeSpeed", "useProxFootSearch", "trITMOTvalue100" }, groups[3].Children.Cast<SettingsKeyValue>().Select(s => s.Key));
            // The walk-time picker must offer the config's default maximum walk time among its
            // values, compared as text.
            Assert.Contains(Config.Settings_DefaultMaxWalkTime.ToString(), ((SettingsPicker)Setting("trITMOTvalue100")).Values.Values);
            Assert.Equal(5, groups[5].Children.Count);
            Assert.Equal(3, groups[6].Children.Count);
            Assert.IsType<SettingsPickerLanguage>(Assert.Single(groups[7].Children));

            // Single fails unless the group holds exactly one entry.
            var itOptions = (SettingsPickerPlus)Assert.Single(groups[4].Children);
            Assert.Equal("itOptions_None", itOptions.Value);
            // With no IT option chosen nothing is nested; choosing itOptions_UseBike brings the
            // five bike entries, flattened here in their order.
            Assert.Empty(itOptions.ChildrenByValue["itOptions_None"]);
            Assert.Equal(new[] { "std3_bikeSettings", "cycleSpeed", "maxTimeBicycle", "useBikeRide", "bikeRideDistance" },
                SettingsKeyValue.Flatten(itOptions.ChildrenByValue["itOptions_UseBike"]).Select(s => s.Key));
            Assert.DoesNotContain(groups, g => g.Title == "SettingsGroup_Bike_Sharing");
        }

        [Fact]
        public void RatingSwitchReachesHelperAndStoredSetting()
        {
            var rating = (SettingsSwitch)Setting("AppRatingsHelper_Config_UserEnabled");
            // True while the stored value is cleared, so it comes from the default.
            Assert.True(rating.CurrentValue);

            rating.CurrentValue = false;
            Assert.False(Config.AppRatingHelper.Config.UserEnabled);
            // The fallback is true, so only a stored false can make this false.
            Assert.False(ProfileManager.Instance.GetBoolAppSettings("AppRatingsHelper_Config_UserEnabled", true));

            AppRatingHelper helper = Config.AppRatingHelper;
            // With no helper the switch must still store its value without throwing; the old
            // helper is put back before the asserts so a failing assert still leaves it in the
            // config, and it stays false because the switch could not reach it.
            Config.AppRatingHelper = null;
            rating.CurrentValue = true;
            Config.AppRatingHelper = helper;
            Assert.False(helper.Config.UserEnabled);
            // The fallback is false here, so true proves the value was stored.
            Assert.True(ProfileManager.Instance.GetBoolAppSettings("AppRatingsHelper_Config_UserEnabled", false));
        }

        [Fact]
        public void StoredPickerValueIsReadOverItsDefault()
        {
            SettingsKeyValue cycleSpeed = Setting("cycleSpeed");
            // 15 is the default, since the constructor cleared the stored value.
            Assert.Equal("15", cycleSpeed.Value);
            cycleSpeed.Value = "20";
            // The picker writes under the profile's Efa keys.
            Assert.Equal("20", ProfileManager.Instance.GetValue(Keys.Efa, "cycleSpeed"));
            // A fresh lookup reads the stored 20 over the default 15.
            Assert.Equal("20", Setting("cycleSpeed").Value);
        }

        [Fact]
        public void ColoursRealtimeDisplayMapAndParkingAreSetUp()
        {
            // Colours are compared as packed ARGB numbers.
            Assert.Equal(23, Config.MotColors.Count);
            Assert.Equal(4291057890u, Config.MotColors[13].Argb);
            // Mode 100 reuses the colour of mode 8.
            Assert.Equal(Config.MotColors[8].Argb, Config.MotColors[100].Argb);
            Assert.Equal(4289073024u, Config.MotColors[107].Argb);
            // Both lists must use the same four display settings.
            foreach (RealtimeDisplayConfig display in new[] { Config.Departures_RealtimeDisplayConfig, Config.Trips_RealtimeDisplayConfig })
            {
                Assert.True(display.ShowDelayBelowTime);
                Assert.False(display.UseColoredTimeLabel);
                Assert.False(display.ShowPlannedTimeHint);
                Assert.Equal(TimeDisplayType.BOTH, display.TimeDisplayType);
            }
            Assert.Equal(SidebarMenuEntry.TRIPS, Config.OpeningScreenFirstAppStart);

            // Every default map config's loader and the shared default set are checked; sorting
            // makes the order of the classes irrelevant.
            foreach (DrawClasses drawClasses in CommonMapHandler.DefaultMapConfigs.Select(c => c.SurroundingPointsLoader.DrawClasses).Append(MentzMapSurroundingPointsLoaderBase.DefaultDrawClasses))
            {
                Assert.Equal(new[] { 11, 12 }, drawClasses.Points.OrderBy(c => c));
                Assert.Equal(new[] { 6, 7 }, drawClasses.Areas.OrderBy(c => c));
            }
            // The first two map configs must hold separate point lists, so changing one leaves the
            // other; this also needs at least two configs.
            Assert.NotSame(CommonMapHandler.DefaultMapConfigs[0].SurroundingPointsLoader.DrawClasses.Points, CommonMapHandler.DefaultMapConfigs[1].SurroundingPointsLoader.DrawClasses.Points);

            Assert.Equal(ParkingManager.ParkingManagerMode.PARKSURE, ParkingManager.Instance.Mode);
            // 14 extra request parameters; only one is checked by value.
            Assert.Equal(14, ParkingManager.Instance.AdditionalParameters.Count);
            Assert.Equal("12", ParkingManager.Instance.AdditionalParameters["inclDrawClasses_2"]);
        }
    }
}
