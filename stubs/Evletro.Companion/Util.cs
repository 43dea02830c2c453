// Stand-in for the framework's companion app config (Com.Evletro.Companion.Util) and parking manager (Com.Evletro.Companion.Efa.Content).
using System.Collections.Generic;
using Com.Evletro.Common.Efa.Views.Settings;
using Com.Evletro.Common.Rating;
using Com.Evletro.Common.Ticketing;
using Com.Evletro.Common.Util;
using Com.Evletro.Common.Util.Basic;
using Com.Evletro.Common.Util.Config;
using Com.Evletro.Companion.ViewModels.Disruption;

namespace Com.Evletro.Companion.Util
{
    /// <summary>
    /// The companion app's config; an app's config fills it in its init methods.
    /// </summary>
    public abstract class CompanionAppConfig : AppConfig
    {
        public bool CoordInfo_UsePoiHierarchyAsIconname { get; set; }
        public bool Trips_ShowHistoryPullHandlerView { get; set; }
        public Dictionary<int, MentzColor> MotColors { get; } = new Dictionary<int, MentzColor>();
        public AppRatingHelper AppRatingHelper { get; set; } = new AppRatingHelper();
        public List<MotSetting> MotSettings { get; } = new List<MotSetting>();
        public string Settings_DefaultRouteType { get; } = "LEASTTIME";
        public string Settings_DefaultWalkingSpeed { get; } = "normal";
        public int Settings_DefaultMaxWalkTime { get; } = 15;
        public string SettingsLanguageKey { get; } = "Language";
        public TicketInfoLocation TripDetails_TicketInfoLocation { get; set; }
        public string OpeningScreenFirstAppStart { get; set; }
        public Dictionary<string, string> OpeningPageList { get; set; }
        public RealtimeDisplayConfig Departures_RealtimeDisplayConfig { get; } = new RealtimeDisplayConfig();
        public RealtimeDisplayConfig Trips_RealtimeDisplayConfig { get; } = new RealtimeDisplayConfig();
        public bool Map_ShowBikeAndRide { get; set; }
        public bool Map_ShowParkAndRide { get; set; }
        public bool TripDetails_ShowModeSharerInfoButton { get; set; }
        public bool TripDetails_ShowRefreshButton { get; set; }
        public bool TripDetails_ShowParkAndRideInfo { get; set; }
        public bool Departures_ShowEfaOccuopancyView { get; set; }
        public bool TripDetails_ShowEfaOccuopancyView { get; set; }

        /// <summary>
        /// Orders the disruption page's lines; without one they keep the controller's order.
        /// </summary>
        public IComparer<DisruptionLineViewModel> Disruptions_LineComparer { get; set; }

        protected abstract void InitSettings();

        protected abstract void InitMapFilters();
    }

    public static class SidebarMenuEntry
    {
        public const string TRIPS = "TRIPS";
        public const string DEPARTURES = "DEPARTURES";
        public const string LASTUSED = "LASTUSED";
        public const string SIDEBAR = "SIDEBAR";
    }

    public class ModeSharingTripCategoryController
    {
    }
}

namespace Com.Evletro.Companion.Efa.Content
{
    /// <summary>
    /// How the parking layer asks the server for parking objects.
    /// </summary>
    public class ParkingManager
    {
        public enum ParkingManagerMode
        {
            DEFAULT,
            PARKSURE
        }

        public static ParkingManager Instance { get; } = new ParkingManager();

        public ParkingManagerMode Mode { get; set; }
        public Dictionary<string, string> AdditionalParameters { get; } = new Dictionary<string, string>();
    }
}
