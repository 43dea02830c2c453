// Stand-in for Xamarin.Android's Android.Content and Android.Content.PM types: Context, Intent and the manifest enums.
using System;

namespace Android.Content
{
    public abstract class Context { }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        /// <summary>
        /// Takes the link as a plain string, while Xamarin.Android's Intent takes an
        /// Android.Net.Uri here.
        /// </summary>
        public Intent(string action, string dataString)
        {
            Action = action;
            DataString = dataString;
        }

        public string Action { get; }

        /// <summary>The link the intent carries.</summary>
        public string DataString { get; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
    }

    public enum LaunchMode
    {
        SingleTask = 2,
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
    }

    public class ApplicationInfo { }
}
