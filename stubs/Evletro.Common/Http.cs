// Stand-in for the framework's requests (Com.Evletro.Common.Http, .Efa.Http.Trip, .Efa.Http.Point): they build their query; sending is not rebuilt.
using System.Collections.Generic;
using System.Linq;
using Com.Evletro.Common.Efa.Basic;
using Com.Evletro.Common.Util;
using Com.Evletro.Common.Views.Settings;

namespace Com.Evletro.Common.Http
{
    public class HttpRequest
    {
        public Dictionary<string, List<string>> AdditionalParameters { get; } = new Dictionary<string, List<string>>();
        public EfaConfig EfaConfig { get; set; } = new EfaConfig();
    }
}

namespace Com.Evletro.Common.Efa.Http.Trip
{
    using Com.Evletro.Common.Http;

    /// <summary>
    /// Lets an app add its own trip parameters and name its changed settings.
    /// </summary>
    public class RequestCustomizer
    {
        public virtual string HandleCustomTripParameters(HttpRequest request)
        {
            return "";
        }

        public virtual string GetChangedSettingAsString(string key, string value)
        {
            return Com.Evletro.Common.I18n.I18n.Get("Settings_" + key) + ": " + value;
        }
    }

    /// <summary>
    /// A trip request carrying every Efa setting of the app's config.
    /// </summary>
    public class TripRequest : HttpRequest
    {
        private string _query;

        public TripRequest()
        {
            foreach (SettingsKeyValue setting in EfaSettings())
                foreach (string key in setting.ParameterKeys)
                    AdditionalParameters[key] = new List<string> { setting.Value };
        }

        /// <summary>
        /// The parameters left after the request customizer took its own, plus its fragment.
        /// </summary>
        public string Query
        {
            get
            {
                if (_query == null)
                {
                    string fragment = AppConfig.Instance.Request_Customizer.HandleCustomTripParameters(this);
                    _query = string.Join("&", AdditionalParameters.SelectMany(p => p.Value.Select(v => p.Key + "=" + v))) + fragment;
                }
                return _query;
            }
        }

        /// <summary>
        /// One line per stored Efa value that differs from its setting's default.
        /// </summary>
        public static List<string> GetChangedSettings()
        {
            return EfaSettings()
                .Where(s => s.StoredValue != null && s.StoredValue != s.DefaultValue)
                .Select(s => AppConfig.Instance.Request_Customizer.GetChangedSettingAsString(s.Key, s.StoredValue))
                .ToList();
        }

        private static IEnumerable<SettingsKeyValue> EfaSettings()
        {
            return AppConfig.Instance.Settings.OfType<SettingsGroup>()
                .SelectMany(g => SettingsKeyValue.Flatten(g.Children))
                .Where(s => s.KeyType == Keys.Efa);
        }
    }
}

namespace Com.Evletro.Common.Efa.Http.Point
{
    using Com.Evletro.Common.Http;

    /// <summary>
    /// The zone request for a stop; Odv holds the stop with the relation keys the server sent.
    /// </summary>
    public class StopZoneRequest : HttpRequest
    {
        public Odv Odv { get; set; }
    }
}
