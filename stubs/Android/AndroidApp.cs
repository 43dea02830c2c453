// Stand-in for Xamarin.Android's Android.App types: Application, Activity and the manifest attributes.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public class Application : Context
    {
        public Application() { }

        /// <summary>
        /// Both arguments are ignored in this stub, while in Xamarin.Android this constructor hands
        /// the Java handle and its ownership to the base object.
        /// </summary>
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) { }

        public virtual void OnCreate() { }
    }

    public class Activity : Context
    {
        /// <summary>The intent that started this activity.</summary>
        public Intent Intent { get; set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
    }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, Inherited = false)]
    public sealed class ApplicationAttribute : Attribute
    {
        public bool LargeHeap { get; set; }
        public bool SupportsRtl { get; set; }
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool UsesCleartextTraffic { get; set; }
    }
}
