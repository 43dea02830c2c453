/*
 * Checks how TripRequest turns stored Efa profile settings into its query string. Each test starts
 * from cleared settings, stores key/value pairs with Store, builds a request and splits its Query
 * at '&' into separate parameters. The tests cover bike options, car and park-and-ride options,
 * sharing macros in a multimodal config, grouped mode switches and the readable list of changed
 * settings.
 */
using System.Collections.Generic;
using Com.Evletro.Common.Efa.Http.Trip;
using Com.Evletro.Common.Profile;
using Com.Evletro.Common.Util;
using Com.Evletro.Common.Views.Settings;
using Xunit;

namespace PelnoTec.Tests
{
    [Collection("App")]
    public class TripRequestTests
    {
        public TripRequestTests(AppFixture app)
        {
            // xUnit runs the constructor before every test, so values stored by one test do not
            // carry over into the next.
            AppFixture.ClearSettings();
        }

        private static void Store(params string[] keysAndValues)
        {
            // The arguments must come in key/value pairs; with an odd count, the last key would
            // read past the end of the array.
            for (int i = 0; i < keysAndValues.Length; i += 2)
                ProfileManager.Instance.SetValue(Keys.Efa, keysAndValues[i], keysAndValues[i + 1]);
        }

        private static List<string> Parameters(TripRequest request)
        {
            return new List<string>(request.Query.Split('&'));
        }

        [Fact]
        public void BikeSettingsBecomeTripOptionsOnce()
        {
            // useBikeRide, bikeRideDistance and takealong are stored under setting names that
            // never appear in the query themselves.
            Store("itOptions", "itOptions_UseBike", "std3_bikeSettings", "takealong", "cycleSpeed", "20",
                "maxTimeBicycle", "30", "useBikeRide", "1", "bikeRideDistance", "1500");

            List<string> parameters = Parameters(new TripRequest());

            // Each translated bike parameter must appear exactly once. useBikeRide=1 becomes
            // brRoutingMacro=true, bikeRideDistance becomes parkingMaxDistance, and takealong also
            // adds the take-along flag.
            foreach (string expected in new[] { "calcBicycleMacro=on", "std3_bikeSettings=takealong", "itdLPxx_bikeTakeAlongActive=true",
                "cycleSpeed=20", "maxTimeBicycle=30", "brRoutingMacro=true", "parkingMaxDistance=1500" })
                Assert.Single(parameters, expected);
            Assert.DoesNotContain(parameters, p => p.StartsWith("itOptions=") || p.StartsWith("useBikeRide=") || p.StartsWith("bikeRideDistance="));
            // routeType=LEASTTIME is also expected with these settings.
            Assert.Contains("routeType=LEASTTIME", parameters);
        }

        [Fact]
        public void TripOptionRules()
        {
            // With the bike option chosen, the bicycle macro is sent. The "noPublicTransport"
            // setting, however, puts no std3_bikeSettings parameter into the query.
            Store("itOptions", "itOptions_UseBike", "std3_bikeSettings", "noPublicTransport");
            List<string> parameters = Parameters(new TripRequest());
            Assert.Contains("calcBicycleMacro=on", parameters);
            Assert.DoesNotContain(parameters, p => p.Contains("std3_bikeSettings"));

            // itOptions_None suppresses the bicycle macro and cycleSpeed, even though cycleSpeed
            // is stored.
            Store("itOptions", "itOptions_None", "cycleSpeed", "20");
            Assert.DoesNotContain(Parameters(new TripRequest()), p => p.Contains("calcBicycleMacro") || p.Contains("cycleSpeed"));

            Store("itOptions", "itOptions_UseCar");
            // The car option appends these two mode parameters at the very end of the query.
            Assert.EndsWith("&inclMOT_106=true&trITDepMOT=106", new TripRequest().Query);
            var parkAndRide = new TripRequest();
            // useParkRide in AdditionalParameters becomes prRoutingMacro=true, and its own name is
            // dropped.
            parkAndRide.AdditionalParameters["useParkRide"] = new List<string> { "1" };
            Assert.EndsWith("&prRoutingMacro=true", parkAndRide.Query);
            Assert.DoesNotContain("useParkRide", parkAndRide.Query);
            var noTripOption = new TripRequest();
            // AdditionalParameters already holds the stored itOptions entry. Emptying its list
            // removes the car mode parameters.
            noTripOption.AdditionalParameters["itOptions"].Clear();
            Assert.DoesNotContain("inclMOT_106", noTripOption.Query);
        }

        [Fact]
        public void MultimodalConfigAddsOneSharingMacroPerProviderAndNoBikeOptions()
        {
            // ProviderMacros is a shared singleton list, so it is cleared in finally.
            ModeSharingManager.Instance.ProviderMacros.AddRange(new[] { "nextbike", "tier" });
            try
            {
                Store("itOptions", "itOptions_UseBike", "cycleSpeed", "20");
                // IsMultimodal switches the request to sharing macros.
                var request = new TripRequest { EfaConfig = new EfaConfig { IsMultimodal = true } };
                request.AdditionalParameters["useBikeSharing"] = new List<string> { "true" };
                List<string> parameters = Parameters(request);
                Assert.Single(parameters, "msMacro_nextbike=true");
                Assert.Single(parameters, "msMacro_tier=true");
                // In multimodal mode, the stored bike option, cycleSpeed and the useBikeSharing
                // flag put none of their own parameters into the query.
                Assert.DoesNotContain(parameters, p => p.Contains("calcBicycleMacro") || p.Contains("cycleSpeed") || p.Contains("useBikeSharing"));
            }
            finally
            {
                ModeSharingManager.Instance.ProviderMacros.Clear();
            }
        }

        [Fact]
        public void ModeSwitchCarriesItsGroupedModes()
        {
            // Switching off mode 8 also switches off 9, 10, 11, 12 and 17, as the loop below
            // checks.
            Store("inclMOT_8", "false");

            List<string> parameters = Parameters(new TripRequest());

            foreach (string mode in new[] { "8", "9", "10", "11", "12", "17" })
                Assert.Equal("inclMOT_" + mode + "=false", Assert.Single(parameters, p => p.StartsWith("inclMOT_" + mode + "=")));
            Assert.Equal("inclMOT_1=true", Assert.Single(parameters, p => p.StartsWith("inclMOT_1=")));
        }

        [Fact]
        public void ChangedSettingsAreNamedInWords()
        {
            // useProxFootSearch is stored but is missing from the result. The listed entries come
            // out in alphabetical key order, not in the order they were stored.
            Store("cycleSpeed", "20", "maxTimeBicycle", "30", "changeSpeed", "fast", "useProxFootSearch", "1");

            // Each entry reads "Settings_<key>: value": cycleSpeed 20 shows as a speed resource
            // key, and maxTimeBicycle gets " min" added.
            Assert.Equal(new[] { "Settings_changeSpeed: fast", "Settings_cycleSpeed: Settings_BikeSpeed_fast", "Settings_maxTimeBicycle: 30 min" },
                TripRequest.GetChangedSettings().ToArray());
        }
    }
}
