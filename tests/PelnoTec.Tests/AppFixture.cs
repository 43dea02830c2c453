using System.Linq;
using Com.Evletro.Common.Profile;
using Com.Evletro.Common.Util;
using Com.Evletro.Common.Views.Settings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelnoTec.Tests
{
    /// <summary>
    /// Starts the app once, through the launcher, as a "pelnotec:" link would.
    /// </summary>
    public class AppFixture
    {
        public AppFixture()
        {
            Activity = AndroidStandIn.Launcher.Launch(typeof(Droid.MainActivity).Assembly, "pelnotec://start");
        }

        public Android.App.Activity Activity { get; }

        /// <summary>
        /// Forgets every stored setting, as on a fresh install.
        /// </summary>
        public static void ClearSettings()
        {
            foreach (SettingsKeyValue setting in AppConfig.Instance.Settings.OfType<SettingsGroup>().SelectMany(g => SettingsKeyValue.Flatten(g.Children)))
                ProfileManager.Instance.SetValue(setting.KeyType, setting.Key, null);
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
