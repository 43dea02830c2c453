// Stand-in for the framework's Com.Evletro.Common.Util classes: the app config base, shared data, logging and small value types.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Com.Evletro.Common.Efa.Basic;
using Com.Evletro.Common.Efa.Http.Trip;
using Com.Evletro.Common.Ticketing;
using Com.Evletro.Common.Views.Settings;

namespace Com.Evletro.Common.Util
{
    public class AppConfig
    {
        /// <summary>
        /// The app's config, set by the app at start.
        /// </summary>
        public static AppConfig Instance { get; set; }

        public List<int> DisruptionMotBlackList { get; } = new List<int>();
        public string Ticket_UnitName { get; set; }
        public MentzTicketingConfig MentzTicketingConfig { get; } = new MentzTicketingConfig();
        public List<ISettingsGroup> Settings { get; } = new List<ISettingsGroup>();
        public RequestCustomizer Request_Customizer { get; set; } = new RequestCustomizer();
        public TicketingCustomizer Ticketing_Customizer { get; set; } = new TicketingCustomizer();

        /// <summary>
        /// Looser than LineForEfaOnlyBranchIdNetEqualityComparer: number and mode alone.
        /// </summary>
        public bool AreDisrutpionLinesEqual(Line a, Line b)
        {
            return a.Number == b.Number && a.MotTypeOrCode == b.MotTypeOrCode;
        }
    }

    public class MentzTicketingConfig
    {
        public TimeZoneInfo MentzTicketing_SystemTimeZone { get; set; } = TimeZoneInfo.Utc;
    }

    /// <summary>
    /// The trip server's config that the framework gives each request.
    /// </summary>
    public class EfaConfig
    {
        public bool IsMultimodal { get; set; }
    }

    public class GlobalDataManager
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static GlobalDataManager Instance { get; } = new GlobalDataManager();

        public object GetGlobalValue(string key)
        {
            return _values.TryGetValue(key, out object value) ? value : null;
        }

        public void SetGlobalValue(string key, object value)
        {
            _values[key] = value;
        }
    }

    public static class MentzLogger
    {
        public static void d(string message)
        {
            Debug.WriteLine(message);
        }

        public static void w(string message, Exception e)
        {
            Debug.WriteLine(message + ": " + e);
        }
    }

    public class ModeSharingManager
    {
        public static ModeSharingManager Instance { get; } = new ModeSharingManager();

        /// <summary>
        /// The trip macros of the mode sharing providers, filled by the framework.
        /// </summary>
        public List<string> ProviderMacros { get; } = new List<string>();

        public IEnumerable<string> GetEfaTripAdditionalParameters()
        {
            return ProviderMacros;
        }
    }
}

namespace Com.Evletro.Common.Util.Config
{
    public enum TimeDisplayType
    {
        REALTIME,
        BOTH
    }

    public class RealtimeDisplayConfig
    {
        public bool ShowDelayBelowTime { get; set; }
        public bool UseColoredTimeLabel { get; set; } = true;
        public bool ShowPlannedTimeHint { get; set; } = true;
        public TimeDisplayType TimeDisplayType { get; set; }
    }
}

namespace Com.Evletro.Common.Util.Basic
{
    public class MentzColor
    {
        public MentzColor(uint argb)
        {
            Argb = argb;
        }

        public uint Argb { get; }
    }
}

namespace Com.Evletro.Common.Util.Helpers
{
    public static class ImageHelper
    {
        /// <summary>
        /// A local file is the app's own image of that name; anything else is a web address.
        /// </summary>
        public static Xamarin.Forms.ImageSource GetImageSource(string name, bool isLocalFile = false)
        {
            return isLocalFile ? Xamarin.Forms.ImageSource.FromFile(name) : Xamarin.Forms.ImageSource.FromUri(new Uri(name));
        }
    }
}

namespace Com.Evletro.Common.Extensions
{
    public static class DateTimeExtension
    {
        public static DateTime SetTimeOfDay(this DateTime dt, int hour, int minute, int second)
        {
            return new DateTime(dt.Year, dt.Month, dt.Day, hour, minute, second, dt.Kind);
        }

        public static DateTime GetLastDayOfMonth(this DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, DateTime.DaysInMonth(dt.Year, dt.Month), dt.Hour, dt.Minute, dt.Second, dt.Kind);
        }
    }

    public static class ViewExtension
    {
        public static void SetAutomationProperties(this Xamarin.Forms.View view, string automationName)
        {
            Xamarin.Forms.AutomationProperties.SetName(view, automationName);
        }
    }

    public static class DictionaryExtension
    {
        public static void AddOrReplace<TKey, TValue>(this IDictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            dict[key] = value;
        }
    }
}
