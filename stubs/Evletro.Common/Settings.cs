// Stand-in for the framework's settings model (Com.Evletro.Common.Views.Settings, .Efa.Views.Settings, .Profile, .Rating); values are kept in memory, the device storage is not rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Evletro.Common.Profile;
using Com.Evletro.Common.Views.Settings;

namespace Com.Evletro.Common.Views.Settings
{
    public enum Keys
    {
        App,
        Efa
    }

    public enum Display
    {
        ListMode
    }

    public interface ISettingsType
    {
    }

    public interface ISettingsGroup
    {
    }

    public class SettingsGroup : ISettingsGroup
    {
        public SettingsGroup(string title, Display display, List<ISettingsType> children, bool sortSettings = false, bool addSeparator = false)
        {
            Title = title;
            Children = children;
        }

        public string Title { get; }
        public List<ISettingsType> Children { get; }
    }

    /// <summary>
    /// A setting stored under its key and key type: the stored value, else the default.
    /// </summary>
    public abstract class SettingsKeyValue : ISettingsType
    {
        protected SettingsKeyValue(string key, Keys keyType, string defaultValue)
        {
            Key = key;
            KeyType = keyType;
            DefaultValue = defaultValue;
        }

        public string Key { get; }
        public Keys KeyType { get; }
        public string DefaultValue { get; }
        public string StoredValue => ProfileManager.Instance.GetValue(KeyType, Key);

        /// <summary>
        /// The request parameters that carry the value.
        /// </summary>
        public virtual IEnumerable<string> ParameterKeys => new[] { Key };

        public string Value
        {
            get => StoredValue ?? DefaultValue;
            set => ProfileManager.Instance.SetValue(KeyType, Key, value);
        }

        public virtual IEnumerable<ISettingsType> Children => Enumerable.Empty<ISettingsType>();

        /// <summary>
        /// The keyed settings of a list and all their children.
        /// </summary>
        public static IEnumerable<SettingsKeyValue> Flatten(IEnumerable<ISettingsType> settings)
        {
            return settings.OfType<SettingsKeyValue>().SelectMany(s => new[] { s }.Concat(Flatten(s.Children)));
        }
    }

    public class SettingsSwitch : SettingsKeyValue
    {
        private readonly string _onValue;
        private readonly string _offValue;

        public SettingsSwitch(string key, Keys keyType, bool defaultValue, string onValue, string offValue)
            : base(key, keyType, defaultValue ? onValue : offValue)
        {
            _onValue = onValue;
            _offValue = offValue;
        }

        public event EventHandler SwitchSet;

        /// <summary>
        /// Setting it, as the settings page does on a toggle, stores the value and raises SwitchSet.
        /// </summary>
        public bool CurrentValue
        {
            get => Value == _onValue;
            set
            {
                Value = value ? _onValue : _offValue;
                SwitchSet?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class SettingsSwitchPlus : SettingsSwitch
    {
        private readonly List<ISettingsType> _children;

        public SettingsSwitchPlus(string key, Keys keyType, List<ISettingsType> children, bool defaultValue, string onValue, string offValue)
            : base(key, keyType, defaultValue, onValue, offValue)
        {
            _children = children;
        }

        public override IEnumerable<ISettingsType> Children => _children;
    }

    public class SettingsPicker : SettingsKeyValue
    {
        /// <param name="values">Display label to stored value.</param>
        public SettingsPicker(string key, Keys keyType, Dictionary<string, string> values, string defaultValue)
            : base(key, keyType, defaultValue)
        {
            Values = values;
        }

        public Dictionary<string, string> Values { get; }
    }

    public class SettingsPickerPlus : SettingsPicker
    {
        public SettingsPickerPlus(string key, Keys keyType, Dictionary<string, string> values, string defaultValue, Dictionary<string, List<ISettingsType>> childrenByValue)
            : base(key, keyType, values, defaultValue)
        {
            ChildrenByValue = childrenByValue;
        }

        public Dictionary<string, List<ISettingsType>> ChildrenByValue { get; }

        public override IEnumerable<ISettingsType> Children => ChildrenByValue.Values.SelectMany(c => c);
    }

    public class SettingsPickerLanguage : SettingsPicker
    {
        public SettingsPickerLanguage(string key, Keys keyType, Dictionary<string, string> values, string defaultValue)
            : base(key, keyType, values, defaultValue)
        {
        }
    }

    public class SettingsClickableLabelClearMapCache : ISettingsType
    {
        public SettingsClickableLabelClearMapCache(string title, string description, string confirm, string cancel)
        {
        }
    }
}

namespace Com.Evletro.Common.Efa.Views.Settings
{
    public class MotSetting
    {
        public MotSetting(string motType, List<string> childMotTypes = null, bool defaultValue = true, bool readOnly = false)
        {
            MotType = motType;
            ChildMotTypes = childMotTypes ?? new List<string>();
            DefaultValue = defaultValue;
        }

        public string MotType { get; }
        public List<string> ChildMotTypes { get; }
        public bool DefaultValue { get; }
    }

    /// <summary>
    /// A mode switch: its value goes to its lead mode and to each mode grouped with it.
    /// </summary>
    public class MotSettingSwitch : SettingsSwitch
    {
        private readonly MotSetting _motSetting;

        public MotSettingSwitch(MotSetting motSetting)
            : base("inclMOT_" + motSetting.MotType, Keys.Efa, motSetting.DefaultValue, "true", "false")
        {
            _motSetting = motSetting;
        }

        public override IEnumerable<string> ParameterKeys => new[] { Key }.Concat(_motSetting.ChildMotTypes.Select(t => "inclMOT_" + t));
    }

    public static class SettingsHelper
    {
        public static Dictionary<string, string> GetDefaultRouteTypes()
        {
            return new Dictionary<string, string>
            {
                { "Settings_RouteType_LeastTime", "LEASTTIME" },
                { "Settings_RouteType_LeastInterchange", "LEASTINTERCHANGE" },
                { "Settings_RouteType_LeastWalking", "LEASTWALKING" }
            };
        }

        /// <summary>
        /// One Efa switch per mode setting, named after its lead mode.
        /// </summary>
        public static List<ISettingsType> GetMotSettingSwitches(List<MotSetting> motSettings)
        {
            return motSettings.Select(m => (ISettingsType)new MotSettingSwitch(m)).ToList();
        }

        public static Dictionary<string, string> GetDefaultWalkSpeeds()
        {
            return new Dictionary<string, string>
            {
                { "Settings_WalkSpeed_slow", "slow" },
                { "Settings_WalkSpeed_normal", "normal" },
                { "Settings_WalkSpeed_fast", "fast" }
            };
        }

        public static ISettingsType CreateMobilitySetting(string key, bool defaultValue)
        {
            return new SettingsSwitch(key, Keys.Efa, defaultValue, "1", "0");
        }

        /// <summary>
        /// Label key to page identifier, for the opening page picker.
        /// </summary>
        public static Dictionary<string, string> GetOpeningPages(List<string> identifiers)
        {
            return identifiers.ToDictionary(id => "SidebarMenu_" + id, id => id);
        }

        public static Dictionary<string, string> GetLanguages()
        {
            return new Dictionary<string, string>
            {
                { "Settings_Language_sys", "sys" },
                { "Settings_Language_de", "de" },
                { "Settings_Language_en", "en" }
            };
        }
    }
}

namespace Com.Evletro.Common.Profile
{
    /// <summary>
    /// The stored settings, one table per key type.
    /// </summary>
    public class ProfileManager
    {
        private readonly Dictionary<Keys, Dictionary<string, string>> _values = new Dictionary<Keys, Dictionary<string, string>>
        {
            { Keys.App, new Dictionary<string, string>() },
            { Keys.Efa, new Dictionary<string, string>() }
        };

        public static ProfileManager Instance { get; } = new ProfileManager();

        public string GetValue(Keys keyType, string key)
        {
            return _values[keyType].TryGetValue(key, out string value) ? value : null;
        }

        /// <summary>
        /// A null value removes the stored one.
        /// </summary>
        public void SetValue(Keys keyType, string key, string value)
        {
            if (value == null)
                _values[keyType].Remove(key);
            else
                _values[keyType][key] = value;
        }

        public bool GetBoolAppSettings(string key, bool defaultValue)
        {
            return bool.TryParse(GetValue(Keys.App, key), out bool value) ? value : defaultValue;
        }
    }
}

namespace Com.Evletro.Common.Rating
{
    public class AppRatingHelper
    {
        public AppRatingConfig Config { get; } = new AppRatingConfig();
    }

    /// <summary>
    /// Whether the user lets the app ask for a rating, kept as an app setting.
    /// </summary>
    public class AppRatingConfig
    {
        private const string UserEnabledKey = "AppRatingsHelper_Config_UserEnabled";

        public bool UserEnabled { get; set; } = ProfileManager.Instance.GetBoolAppSettings(UserEnabledKey, true);

        public void Save()
        {
            ProfileManager.Instance.SetValue(Keys.App, UserEnabledKey, UserEnabled ? "true" : "false");
        }
    }
}
