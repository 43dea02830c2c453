/*
 * Turns the app-side trip options in a request's AdditionalParameters into extra query-string
 * parameters for the trip backend. The options are then removed from the request. Car and bike
 * options are applied only when the backend config is not multimodal, and bike sharing only when
 * it is. A second method turns a changed bike setting into a localized "label: value" line,
 * falling back to the base class for anything it does not recognise.
 */
using System.Collections.Generic;
using Com.Evletro.Common.Efa.Http.Trip;
using Com.Evletro.Common.Http;
using Com.Evletro.Common.I18n;
using Com.Evletro.Common.Util;

namespace ElbeZa.Util
{
    public class TELVILIARequestCustomizer: RequestCustomizer
    {
        /// <summary>
        /// The result is a string of "&amp;name=value" pairs to append to the query string. For
        /// example, with itOptions=itOptions_UseBike, std3_bikeSettings=takealong and cycleSpeed=15
        /// on a non-multimodal config, it returns
        /// "&amp;calcBicycleMacro=on&amp;std3_bikeSettings=takealong&amp;itdLPxx_bikeTakeAlongActive=true&amp;cycleSpeed=15".
        /// </summary>
        public override string HandleCustomTripParameters(HttpRequest request)
        {
            Dictionary<string, List<string>> additionalParameters = request.AdditionalParameters;
            string text = "";

            // A missing "itOptions" key, or one without a value, counts as "itOptions_None".
            string itOption = additionalParameters.ContainsKey("itOptions") && additionalParameters["itOptions"].Count > 0 ? additionalParameters["itOptions"][0] : "itOptions_None";

            if (!itOption.Equals("itOptions_None") && !request.EfaConfig.IsMultimodal)
            {
                // For car trips, a useParkRide value of "1" requests park-and-ride routing. Any
                // other value, or no key at all, instead includes mode 106 and sets it as the
                // departure mode.
                if (itOption.Equals("itOptions_UseCar"))
                {
                    if (additionalParameters.ContainsKey("useParkRide"))
                    {
                        bool useParkRide = additionalParameters["useParkRide"][0].Equals("1");
                        if (useParkRide)
                        {
                            text += "&prRoutingMacro=true";
                        }
                        else
                        {
                            text += "&inclMOT_106=true";
                            text += "&trITDepMOT=106";
                        }
                    }
                    else
                    {
                        text += "&inclMOT_106=true";
                        text += "&trITDepMOT=106";
                    }
                }
                else if (itOption.Equals("itOptions_UseBike"))
                {
                    text += "&calcBicycleMacro=on";
                    // The bike setting is passed through unless it is "noPublicTransport"; only
                    // "takealong" adds the take-along flag on top.
                    if (additionalParameters.ContainsKey("std3_bikeSettings") && request.EfaConfig != null && !request.EfaConfig.IsMultimodal && !additionalParameters["std3_bikeSettings"][0].Equals("noPublicTransport"))
                    {
                        text += ("&std3_bikeSettings=" + additionalParameters["std3_bikeSettings"][0]);
                        if (additionalParameters["std3_bikeSettings"][0].Equals("takealong"))
                        {
                            text += "&itdLPxx_bikeTakeAlongActive=true";
                        }
                    }

                    // cycleSpeed and maxTimeBicycle values are copied into the query string
                    // unchanged, using only the first entry of each list.
                    if (additionalParameters.ContainsKey("cycleSpeed"))
                    {
                        text += ("&cycleSpeed=" + additionalParameters["cycleSpeed"][0]);
                    }

                    if (additionalParameters.ContainsKey("maxTimeBicycle"))
                    {
                        text += ("&maxTimeBicycle=" + additionalParameters["maxTimeBicycle"][0]);
                    }

                    // bikeRideDistance is read only inside this block, so without a useBikeRide
                    // key it is dropped even if present.
                    if (additionalParameters.ContainsKey("useBikeRide"))
                    {
                        bool useBikeRide = additionalParameters["useBikeRide"][0].Equals("1");
                        if (useBikeRide && !request.EfaConfig.IsMultimodal)
                        {
                            text += "&brRoutingMacro=true";
                        }
                        if (additionalParameters.ContainsKey("bikeRideDistance"))
                        {
                            text += ("&parkingMaxDistance=" + additionalParameters["bikeRideDistance"][0]);
                        }
                    }
                }
            }

            // Bike sharing adds one msMacro_ flag for each value that ModeSharingManager returns,
            // but only on a multimodal config.
            if (additionalParameters.ContainsKey("useBikeSharing"))
            {
                if (request.EfaConfig != null && request.EfaConfig.IsMultimodal)
                {
                    foreach (string efaConfigValue in ModeSharingManager.Instance.GetEfaTripAdditionalParameters())
                    {
                        text += ("&msMacro_" + efaConfigValue + "=true");
                    }
                }
            }

            // Every option read above is removed from the request's own dictionary, along with
            // bikeRideOptions, so a second call on the same request returns an empty string.
            if (additionalParameters.ContainsKey("itOptions"))
            {
                additionalParameters.Remove("itOptions");
            }
            if (additionalParameters.ContainsKey("useParkRide"))
            {
                additionalParameters.Remove("useParkRide");
            }
            if (additionalParameters.ContainsKey("bikeRideDistance"))
            {
                additionalParameters.Remove("bikeRideDistance");
            }
            if (additionalParameters.ContainsKey("useBikeRide"))
            {
                additionalParameters.Remove("useBikeRide");
            }
            if (additionalParameters.ContainsKey("bikeRideOptions"))
            {
                additionalParameters.Remove("bikeRideOptions");
            }
            if (additionalParameters.ContainsKey("std3_bikeSettings"))
            {
                additionalParameters.Remove("std3_bikeSettings");
            }
            if (additionalParameters.ContainsKey("cycleSpeed"))
            {
                additionalParameters.Remove("cycleSpeed");
            }
            if (additionalParameters.ContainsKey("maxTimeBicycle"))
            {
                additionalParameters.Remove("maxTimeBicycle");
            }
            if (additionalParameters.ContainsKey("useBikeSharing"))
            {
                additionalParameters.Remove("useBikeSharing");
            }

            return text;
        }

        /// <summary>
        /// cycleSpeed maps only "10", "15" and "20" to the slow, normal and fast labels; any other
        /// speed falls through to the base-class result. maxTimeBicycle shows the raw value with "
        /// min", so "30" becomes "&lt;label&gt;: 30 min".
        /// </summary>
        public override string GetChangedSettingAsString(string key, string value)

        {
            if (key.Equals("cycleSpeed"))
            {
                if (value.Equals("10"))
                {
                    return I18n.Get("Settings_" + key) + ": " + I18n.Get("Settings_BikeSpeed_slow");
                }
                else if (value.Equals("15"))
                {
                    return I18n.Get("Settings_" + key) + ": " + I18n.Get("Settings_BikeSpeed_normal");
                }
                else if (value.Equals("20"))
                {
                    return I18n.Get("Settings_" + key) + ": " + I18n.Get("Settings_BikeSpeed_fast");
                }
            }
            else if (key.Equals("maxTimeBicycle"))
            {
                return I18n.Get("Settings_" + key) + ": " + value + " min";
            }
            else if (key.Equals("std3_bikeSettings"))
            {
                if (value.Equals("takealong"))
                {
                    return I18n.Get("Settings_std3_bikeSettings") + ": " + I18n.Get("Settings_bikeTakeAlong");
                }
                else if (value.Equals("noPublicTransport"))
                {
                    return I18n.Get("Settings_std3_bikeSettings") + ": " + I18n.Get("Settings_noPublicTransport");
                }
                else if (value.Equals("toFirstStop"))
                {
                    return I18n.Get("Settings_std3_bikeSettings") + ": " + I18n.Get("Settings_bikeToFirstStop");
                }
                else if (value.Equals("fromLastStop"))
                {
                    return I18n.Get("Settings_std3_bikeSettings") + ": " + I18n.Get("Settings_bikeFromLastStop");
                }
            }
            return base.GetChangedSettingAsString(key, value);
        }

    }
}
