// Stand-in for the framework's companion settings entries (Com.Evletro.Companion.Views.Settings, .Efa.Views.Settings, Mentz.Companion.Efa.Views.Settings).
using System.Collections.Generic;
using Com.Evletro.Common.Views.Settings;

namespace Com.Evletro.Companion.Views.Settings
{
    public class SettingsClickableLabelNotification : ISettingsType
    {
        public SettingsClickableLabelNotification(bool showDescription)
        {
        }
    }

    public class SettingsClickableLabelClearHistory : ISettingsType
    {
    }
}

namespace Com.Evletro.Companion.Efa.Views.Settings
{
    public class SettingsModeProviderLabel : ISettingsType
    {
    }
}

namespace Mentz.Companion.Efa.Views.Settings
{
    /// <summary>
    /// Picks the page the app opens with.
    /// </summary>
    public class SettingsPickerOpeningPages : SettingsPicker
    {
        public SettingsPickerOpeningPages(Dictionary<string, string> openingPages, string defaultValue)
            : base("OpeningPage", Keys.App, openingPages, defaultValue)
        {
        }
    }
}
