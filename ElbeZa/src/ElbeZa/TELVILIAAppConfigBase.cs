/*
 * Builds the app's configuration by filling collections and flags inherited from
 * CompanionAppConfig: colours per mode-of-transport id, the grouped settings screens, realtime
 * time display, customizer objects, replacement view types, map draw classes and parking search
 * parameters. The constructor only sets two flags. InitSettings and InitMapFilters override base
 * hooks, while InitMotColors, ConfigureRealtimeStyles, SetCustomizers and InitFurtherBaseFuncs are
 * not called anywhere in this class, so a subclass decides whether and when they run. Mode ids
 * appear twice, as integer keys in InitMotColors and as strings in the MotSetting entries of
 * InitSettings, so a new mode needs both places kept in step.
 */
using System;
using System.Collections.Generic;

using ElbeZa.Util;
using ElbeZa.Views;
using Com.Evletro.Common.Efa.Views.Settings;
using Com.Evletro.Common.Util;
using Com.Evletro.Common.Util.Basic;
using Com.Evletro.Common.Ticketing;
using Com.Evletro.Common.Views.Settings;
using Com.Evletro.Common.Profile;
using Com.Evletro.Common.Maps;
using Com.Evletro.Common.Maps.Basic;
using Com.Evletro.Common.Views.Map;
using Com.Evletro.Companion.Util;
using Com.Evletro.Companion.Efa.Views.Settings;
using Com.Evletro.Companion.Views.Settings;
using Mentz.Companion.Util;
using Com.Evletro.Companion.Views.Favourite;
using Com.Evletro.Companion.Spectee.Util;
using Com.Evletro.Common.Rating;
using Com.Evletro.Companion.Efa.Views.Map;
using Com.Evletro.Companion.Views.Map.WelcomePage;
using Com.Evletro.Common.Views.Departure;
using Com.Evletro.Common.Views.Alert;
using Com.Evletro.Common.Extensions;
using Com.Evletro.Companion.Efa.Content;
using Com.Evletro.Companion.Util.FerryHarbourDistance;

namespace ElbeZa
{
	public abstract class TELVILIAAppConfigBase : CompanionAppConfig
	{
        // The controller
        protected ModeSharingTripCategoryController _modeSharingTripCategoryController;

		// config
		protected EfaConfig _efaConfig;

		/// <summary>
		/// Sets flags in the constructor, so they are already in place before any of the init
		/// methods below run.
		/// </summary>
		public TELVILIAAppConfigBase()
		{
			// ADD for MULTIMODAL
			CoordInfo_UsePoiHierarchyAsIconname = true;

            // Trips
            Trips_ShowHistoryPullHandlerView = true;
		}

        protected void InitMultiModal()
        {
        }

		/// <summary>
		/// Maps integer mode ids to colours. Modes that InitSettings groups under one switch mostly
		/// share a value, for example 5, 6, 7 and 19 all use 4294922496, and 3 and 4 both use
		/// 4282104792. Each id is added once, so running this method a second time on the same
		/// collection means adding the same keys again.
		/// </summary>
		protected void InitMotColors()
		{
            // Add MOT colors
            MotColors.Add(0, new MentzColor(4291057890)); //Train (ICE,RE,S)
            MotColors.Add(1, new MentzColor(4283477552));
            MotColors.Add(2, new MentzColor(4278223051));
            MotColors.Add(3, new MentzColor(4282104792)); //Citybus (N)
            MotColors.Add(4, new MentzColor(4282104792));
            MotColors.Add(5, new MentzColor(4294922496)); //Bus (232)
            MotColors.Add(6, new MentzColor(4294922496));
            MotColors.Add(7, new MentzColor(4294922496));
            MotColors.Add(8, new MentzColor(4286743170)); //Tram (009)
            MotColors.Add(9, new MentzColor(4286743170));
            MotColors.Add(10, new MentzColor(4286743170));
            MotColors.Add(11, new MentzColor(4286743170));
            MotColors.Add(12, new MentzColor(4286743170));
            MotColors.Add(13, new MentzColor(4291057890));
            MotColors.Add(14, new MentzColor(4286743170));
            MotColors.Add(15, new MentzColor(4294901760));
            MotColors.Add(16, new MentzColor(4294901760));
            MotColors.Add(17, new MentzColor(4286743170));
            MotColors.Add(18, new MentzColor(4286743170));
            MotColors.Add(19, new MentzColor(4294922496));

            // Kult-ÖV
            MotColors.Add(99, new MentzColor(4286743170));
            // Ids 99, 100 and 107 lie outside the 0 to 19 range that MotSettings uses, so they get
            // a colour but no settings switch.
            MotColors.Add(100, new MentzColor(4286743170));
            MotColors.Add(107, new MentzColor(4289073024));
        }

        /// <summary>
        /// Builds every settings group as a local first and appends them to Settings only at the
        /// end, so the order of the Settings.Add calls, not the order of construction, decides
        /// where each group appears. Each setting names a stored key plus a store (Keys.App or
        /// Keys.Efa), and most switches then pass a default followed by a pair of stored strings
        /// such as "1"/"0" or "true"/"false".
        /// </summary>
        protected override void InitSettings()
        {
            // The switch's starting state comes from the stored app setting of the same name and
            // falls back to true when nothing is stored, so the screen shows the user's earlier
            // choice.
            var showRateDialogConfigSetting = new SettingsSwitch(
                    "AppRatingsHelper_Config_UserEnabled",
                    Keys.App,
                    ProfileManager.Instance.GetBoolAppSettings("AppRatingsHelper_Config_UserEnabled", true),
                    "true",
                    "false"
                    );
            // Copies each toggle into the rating helper's own config and saves it. The
            // null-conditional check means that with no helper or no config a toggle changes only
            // the stored setting and nothing else.
            showRateDialogConfigSetting.SwitchSet += (sender, e) =>
            {
                if (AppRatingHelper?.Config != null)
                {
                    AppRatingHelper.Config.UserEnabled = ((SettingsSwitch)sender).CurrentValue;
                    AppRatingHelper.Config.Save();
                }
            };

            // Privacy holds the analytics switch, off by default, and the rating switch built
            // above.
            var privacyGroup = new SettingsGroup(
                    "SettingsGroup_Privacy",
                    Display.ListMode,
                    new List<ISettingsType>
                    {
                        new SettingsSwitch("UseAnalytics", Keys.App, false, "1", "0"),
                        showRateDialogConfigSetting
                    },
                    sortSettings: true,
                    addSeparator: true
                    );

            // sortSettings is false here, so the items keep the order of this list.
            ISettingsGroup appSettingsGroup = new SettingsGroup(
                    "SettingsGroup_AppSettings",
                    Display.ListMode,
                    new List<ISettingsType>
                    {
                        new SettingsClickableLabelNotification(false)
                    },
                    sortSettings: false,
                    addSeparator: true);

			#region MOT-Settings
            // Add MOT Settings
            MotSettings.Add(new MotSetting("0", new List<string>() { "13", "18" },true,false));
            // The first argument is the mode id that the switch stands for, and the list holds
            // further ids covered by the same switch, so "8" also stands for 9, 10, 11, 12 and 17.
            // Entry "16" passes null for the list. Only "0", "16" and "14" pass the two booleans,
            // and the other entries keep the constructor's defaults.
            MotSettings.Add(new MotSetting("1"));
            MotSettings.Add(new MotSetting("2"));
            MotSettings.Add(new MotSetting("3", new List<string>() { "4" }));
            MotSettings.Add(new MotSetting("5", new List<string>() { "6", "7", "19" }));
            MotSettings.Add(new MotSetting("8", new List<string>() { "9", "10", "11", "12", "17" }));
            MotSettings.Add(new MotSetting("16", null, false, false));
            MotSettings.Add(new MotSetting("14", new List<string>() { "15" }, false, false));


            // The route-type picker goes in first, and then one switch per MotSetting is appended
            // from SettingsHelper. The group below sorts its items, so this list order is not
            // necessarily what the user sees.
            List<ISettingsType> motSettingsChildren = new List<ISettingsType>
            {
                    new SettingsPicker(
                        "routeType",
                        Keys.Efa,
                        SettingsHelper.GetDefaultRouteTypes(),
                        Settings_DefaultRouteType
                    )
            };

            foreach (ISettingsType setting in SettingsHelper.GetMotSettingSwitches(MotSettings))
            {
                motSettingsChildren.Add(setting);
            }

            ISettingsGroup sharingGroup = new SettingsGroup(
                "SettingsGroup_AllowedMeansOfTransport",
                Display.ListMode,
                motSettingsChildren,
                sortSettings: true,
                addSeparator: true
                );
            #endregion

			// Set here among the settings groups, but it is a plain config value and is not part
			// of any group.
			TripDetails_TicketInfoLocation = TicketInfoLocation.TOP;

			#region Walking-Settings
            // Walking options all store in the Efa settings. The max walk time picker maps a label
            // to a minute string, so picking "20 min" stores "20" under "trITMOTvalue100". Its
            // default is Settings_DefaultMaxWalkTime turned into a string, so it lines up with an
            // entry only when that value is one of 5, 10, 15, 20, 30, 45 or 60.
            ISettingsGroup footWalkGroup = new SettingsGroup(
                    "SettingsGroup_FootwalkOptions",
                    Display.ListMode,
                    new List<ISettingsType>
                    {
                        new SettingsPicker(
                            "changeSpeed",
                            Keys.Efa,
                            SettingsHelper.GetDefaultWalkSpeeds(),
                            Settings_DefaultWalkingSpeed
                        ),
                        new SettingsSwitch("useProxFootSearch", Keys.Efa, true, "1", "0"),
                        new SettingsPicker(
                                "trITMOTvalue100",
                                Keys.Efa,
                                new Dictionary<string, string>
                                {
                                    { "5 min", "5" },
                                    { "10 min", "10" },
                                    { "15 min", "15" },
                                    { "20 min", "20" },
                                    { "30 min", "30" },
                                    { "45 min", "45" },
                                    { "60 min", "60" }
                                },
                                Convert.ToString(Settings_DefaultMaxWalkTime)
                        )
                    },
                    sortSettings: true,
                    addSeparator: true
                    );
            #endregion

            #region Bike-Settings
			// The ride distance is stored in metres as a string, so the label "1,5 km" stores
			// "1500" and the default "1000" matches "1,0 km". This list becomes the child of the
			// useBikeRide switch further down.
			var useBikeSettingsChildren = new List<ISettingsType>
                    {
                        new SettingsPicker(
                            "bikeRideDistance",
                            Keys.Efa,
                            new Dictionary<string, string>
                            {
                                { "0,5 km", "500" },
                                { "1,0 km", "1000" },
                                { "1,5 km", "1500" },
                                { "2,0 km", "2000" },
                                { "2,5 km", "2500" },
                                { "3,0 km", "3000" },
                                { "3,5 km", "3500" },
                                { "4,0 km", "4000" },
                                { "4,5 km", "4500" },
                                { "5,0 km", "5000" }
                            },
                            "1000"
                        )
                    };

			// These are the settings shown under "itOptions" when the bike option is chosen.
			// Speeds are stored as the strings "10", "15" and "20", and the default of both
			// cycleSpeed and maxTimeBicycle is "15".
			var bikeOptionsChildren = new List<ISettingsType>
                    {
                        new SettingsPicker(
                            "std3_bikeSettings",
                            Keys.Efa,
                            new Dictionary<string, string>
                            {
                                { "Settings_bikeToFirstStop", "toFirstStop" },
                                { "Settings_noPublicTransport", "noPublicTransport" },
                                { "Settings_bikeFromLastStop", "fromLastStop" },
                                { "Settings_bikeTakeAlong", "takealong" }
                            },
                            "toFirstStop"
                        ),
                        new SettingsPicker(
                            "cycleSpeed",
                            Keys.Efa,
                            new Dictionary<string, string>
                            {
                                { "Settings_BikeSpeed_slow", "10" },
                                { "Settings_BikeSpeed_normal", "15" },
                                { "Settings_BikeSpeed_fast", "20" }
                            },
                            "15"
                        ),
                        new SettingsPicker(
                            "maxTimeBicycle",
                            Keys.Efa,
                            new Dictionary<string, string>
                            {
                                { "5 min", "5" },
                                { "10 min", "10" },
                                { "15 min", "15" },
                                { "20 min", "20" },
                                { "25 min", "25" },
                                { "30 min", "30" },
                                { "40 min", "40" },
                                { "45 min", "45" },
                                { "50 min", "50" },
                                { "55 min", "55" },
                                { "60 min", "60" }
                            },
                            "15"
                        ),
                        new SettingsSwitchPlus(
                            "useBikeRide",
                            Keys.Efa,
                            useBikeSettingsChildren,
                            false,
                            "1",
                            "0"
                        )
                    };

            // Maps each itOptions value to the child settings it reveals. The keys must equal the
            // picker's stored values below ("itOptions_None", "itOptions_UseBike"), and None maps
            // to an empty list so choosing it shows nothing extra.
            var bikeOptionsTreeParameters = new Dictionary<string, List<ISettingsType>>()
                    {
                        { "itOptions_None", new List<ISettingsType>() },
                        { "itOptions_UseBike", bikeOptionsChildren }
                    };
            #endregion

            #region ITOptions
            // The picker stores "itOptions_None" by default and looks up bikeOptionsTreeParameters
            // with the chosen value to decide which children to show.
            ISettingsGroup itOptionsGroup = new SettingsGroup(
				"SettingsGroup_ITOptions", Display.ListMode,
				new List<ISettingsType>
				{
					new SettingsPickerPlus(
							"itOptions",
							Keys.Efa,
							new Dictionary<string, string>
							{
								{ "Settings_itOptions_None", "itOptions_None"},
								{ "Settings_itOptions_UseBike", "itOptions_UseBike"}
							},
							"itOptions_None",
							bikeOptionsTreeParameters
						)
                }
                , sortSettings: true,
                addSeparator: true
            );
			#endregion
			
			#region Bike-Sharing
            // Bike sharing is switched on by default ("true"), and its single child is a mode
            // provider label.
            ISettingsGroup sharingBikeGroup = new SettingsGroup(
                    "SettingsGroup_Bike_Sharing",
                    Display.ListMode,
                    new List<ISettingsType>
                    {
                        new SettingsSwitchPlus(
                            "useBikeSharing",
                            Keys.Efa,
                            new List<ISettingsType>
                            {
                                new SettingsModeProviderLabel()
                            },
                            true,
                            "true",
                            "false"
                        ),
                    },
                    sortSettings: true,
                    addSeparator: true
                );
            #endregion
			
			#region Mobility-Settings
            // Every mobility restriction starts as false, so a fresh install adds no restriction
            // to routing requests.
            ISettingsGroup mobilityGroup = new SettingsGroup(
                    "SettingsGroup_Mobility",
                    Display.ListMode,
                    new List<ISettingsType>
                    {
                        { SettingsHelper.CreateMobilitySetting("noSolidStairs", false) },
                        { SettingsHelper.CreateMobilitySetting("noEscalators", false) },
                        { SettingsHelper.CreateMobilitySetting("noElevators", false) },
                        { SettingsHelper.CreateMobilitySetting("wheelchair", false) },
                        { SettingsHelper.CreateMobilitySetting("surfaceMacro", false) }
                    },
                    sortSettings: true,
                    addSeparator: true
                );
            #endregion

            #region MiscellaneousSettings
            // OpeningPageList must be assigned before miscGroup is built, because the opening-page
            // picker receives the list at construction. Since OpeningPageIdentifiers is virtual, a
            // subclass can change the choices offered without touching this method.
            OpeningScreenFirstAppStart = SidebarMenuEntry.TRIPS;
            OpeningPageList = SettingsHelper.GetOpeningPages(OpeningPageIdentifiers());
			ISettingsGroup miscGroup = new SettingsGroup(
				"SettingsGroup_Miscellaneous",
				Display.ListMode,
				new List<ISettingsType>
				{
					new Mentz.Companion.Efa.Views.Settings.SettingsPickerOpeningPages(
							OpeningPageList,
							SidebarMenuEntry.TRIPS
						)
                    , new SettingsClickableLabelClearMapCache(
                            "Settings_ClearMapeCache_Label_Title",
                            "Settings_ClearMapCache_Label_Description",
                            "Settings_ClearMapCache_Label_Confirm",
                            "Settings_ClearMapCache_Label_Cancel"
                    )
                    , new SettingsClickableLabelClearHistory()
				},
				sortSettings: true,
				addSeparator: true
			);

            // The language picker defaults to "sys" and stores under SettingsLanguageKey in the
            // app store.
            ISettingsGroup languageSettingGroup = new SettingsGroup(
                "SettingsGroup_Language",
                Display.ListMode,
                new List<ISettingsType>
                {
                    new SettingsPickerLanguage(
                        SettingsLanguageKey,
                        Keys.App,
                        SettingsHelper.GetLanguages(),
                        "sys"
                    )
                },
                sortSettings: true,
                addSeparator: true
            );
            #endregion

            // The groups are appended in the order they appear on the settings screen.
            Settings.Add(privacyGroup);			
			Settings.Add(appSettingsGroup);			
			Settings.Add(sharingGroup);			
			Settings.Add(footWalkGroup);			
			Settings.Add(itOptionsGroup);
			Settings.Add(mobilityGroup);
			Settings.Add(miscGroup);
            Settings.Add(languageSettingGroup);
        }

        /// <summary>
        /// The realtime display config will be set in this method.
        /// </summary>
        protected virtual void ConfigureRealtimeStyles()
        {
            // Departures
            Departures_RealtimeDisplayConfig.ShowDelayBelowTime = true;
            // Departures and trips get the same four values, so both lists show delays the same
            // way.
            Departures_RealtimeDisplayConfig.UseColoredTimeLabel = false;
            Departures_RealtimeDisplayConfig.ShowPlannedTimeHint = false;
            Departures_RealtimeDisplayConfig.TimeDisplayType = Com.Evletro.Common.Util.Config.TimeDisplayType.BOTH;
            // Trips
            Trips_RealtimeDisplayConfig.ShowDelayBelowTime = true;
            Trips_RealtimeDisplayConfig.UseColoredTimeLabel = false;
            Trips_RealtimeDisplayConfig.ShowPlannedTimeHint = false;
            Trips_RealtimeDisplayConfig.TimeDisplayType = Com.Evletro.Common.Util.Config.TimeDisplayType.BOTH;
        }

        protected virtual List<string> OpeningPageIdentifiers()
        {
            return new List<string>() { SidebarMenuEntry.TRIPS, SidebarMenuEntry.DEPARTURES,
				SidebarMenuEntry.LASTUSED, SidebarMenuEntry.SIDEBAR };
        }

        protected override void InitMapFilters()
        {
        }

        #region View / Behavior customizations
        /// <summary>
        /// Swaps in this app's icon helper, request customizer and ticketing customizer.
        /// DefaultImpl is assigned through the type name, so the replacement applies to everything
        /// that reads it later, not only to this config.
        /// </summary>
        protected virtual void SetCustomizers()
        {
            // Map Icon Helper
            MentzMapIconHelper.DefaultImpl = new Util.TELVILIAMentzMapIconHelper();

            // Request customizer
            Request_Customizer = new Util.TELVILIARequestCustomizer();

            //Ticketing customizer
            Ticketing_Customizer = new TELVILIATicketingCustomizer();
		}
        #endregion
        /// <summary>
        /// Turns on map, trip-detail and occupancy features, redirects several library views to
        /// this app's subclasses, and sets up map draw classes and the parking search.
        /// </summary>
        protected virtual void InitFurtherBaseFuncs()
        {
            // Add Map functions popup
            Map_ShowBikeAndRide = true;
            Map_ShowParkAndRide = true;

            // Trip details
            TripDetails_ShowModeSharerInfoButton = true;
            TripDetails_ShowRefreshButton = true;
            TripDetails_ShowParkAndRideInfo = true;

            // Occupancy / crwodedness
            Departures_ShowEfaOccuopancyView = true;
            TripDetails_ShowEfaOccuopancyView = true;

            // Display parking area details 
            Mentz.Companion.Efa.Views.Point.OdvMapDetailView.TEMPLATE_TYPE = typeof(ElbeZa.Views.TELVILIAOdvMapDetailView);
            // Assigning TEMPLATE_TYPE makes the library create these subclasses wherever it would
            // have built the base view or controller, so each assigned type must derive from the
            // type it replaces.
            Mentz.Companion.Efa.Views.Point.BottomParkObjContentView.TEMPLATE_TYPE = typeof(ElbeZa.Views.TELVILIABottomParkObjContentView);
            // Disruption page, trip date-time button and sidebar items use this app's types.
            Com.Evletro.Companion.Controller.Page.DisruptionPageController.TEMPLATE_TYPE = typeof(PageController.TELVILIADisruptionPageController);
            Com.Evletro.Companion.Views.DateTimeButton.TEMPLATE_TYPE = typeof(TELVILIADateTimeButton);
            Com.Evletro.Companion.Template.Page.MasterPageItemView.TEMPLATE_TYPE = typeof(TELVILIAMasterPageItemView);

            // Map surrounding
            MentzMapSurroundingPointsLoaderBase.DefaultDrawClasses.Points.SetDrawClass(11); // Park and ride P (blue)
            // Changing the default draw classes does not reach the loaders of configs that are
            // already listed, so the loop below repeats the same five changes on each entry of
            // DefaultMapConfigs.
            MentzMapSurroundingPointsLoaderBase.DefaultDrawClasses.Points.SetDrawClass(12); // Park and ride (blue)
            MentzMapSurroundingPointsLoaderBase.DefaultDrawClasses.Areas.SetDrawClass(6); // Parking (P - poly)
            MentzMapSurroundingPointsLoaderBase.DefaultDrawClasses.Areas.SetDrawClass(7); // Parking (poly)
            MentzMapSurroundingPointsLoaderBase.DefaultDrawClasses.Points.UnsetDrawClass(81); // taxi stop


            // MentzMap surroundingsLoader per config
            CommonMapHandler.DefaultMapConfigs.ForEach(config =>
            {
                // Must stay in step with the default changes above, otherwise maps built from
                // these configs would show different points than the default loader.
                config.SurroundingPointsLoader.DrawClasses.Points.SetDrawClass(11);
                config.SurroundingPointsLoader.DrawClasses.Points.SetDrawClass(12);
                config.SurroundingPointsLoader.DrawClasses.Areas.SetDrawClass(6);
                config.SurroundingPointsLoader.DrawClasses.Areas.SetDrawClass(7);
                config.SurroundingPointsLoader.DrawClasses.Points.UnsetDrawClass(81);
            });

            // Parking manager
            ParkingManager.Instance.Mode = ParkingManager.ParkingManagerMode.PARKSURE;
            // AddOrReplace means a second run overwrites these parameters and does not duplicate
            // them. The numbered pairs line up with the map: type_1 with inclDrawClasses_1 "7" is
            // the area class enabled above, and type_2 with "12" is the point class.
            ParkingManager.Instance.AdditionalParameters.AddOrReplace("type_1", "POI_AREA");
            ParkingManager.Instance.AdditionalParameters.AddOrReplace("inclDrawClasses_1", "7");
            ParkingManager.Instance.AdditionalParameters.AddOrReplace("type_2", "POI_POINT");
            ParkingManager.Instance.AdditionalParameters.AddOrReplace("inclDrawClasses_2", "12");
            ParkingManager.Instance.AdditionalParameters.AddOrReplace("inclPOIH_1", "NCD:NCB");
            ParkingManager.Instance.AdditionalParameters.AddOrReplace("boundingBox", "1");
            // The bounding box corners are given in the same "x:y:MRCV" form and repeated
            // unchanged for parkingBBLU and parkingBBRL, so changing the area means editing all
            // four values.
            ParkingManager.Instance.AdditionalParameters.AddOrReplace("boundingBoxLU", "665606:5177299:MRCV");
            ParkingManager.Instance.AdditionalParameters.AddOrReplace("boundingBoxRL", "980356:5441256:MRCV");
            ParkingManager.Instance.AdditionalParameters.AddOrReplace("parkingSearchMethod", "BB");
            ParkingManager.Instance.AdditionalParameters.AddOrReplace("parkingBB", "1");
            ParkingManager.Instance.AdditionalParameters.AddOrReplace("parkingBBLU", "665606:5177299:MRCV");
            ParkingManager.Instance.AdditionalParameters.AddOrReplace("parkingBBRL", "980356:5441256:MRCV");
            ParkingManager.Instance.AdditionalParameters.AddOrReplace("parkObjInfo", "1");
            ParkingManager.Instance.AdditionalParameters.AddOrReplace("parkingObjectType", "3");
        }
    }
}
