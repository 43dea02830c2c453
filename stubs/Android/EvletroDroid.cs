// Stand-in for the companion framework's Android parts: CommonApplication, CompanionActivity and the Droid utilities.
using System;
using Android.Runtime;

namespace Com.Evletro.Common.Droid
{
    public class CommonApplication : Android.App.Application
    {
        public CommonApplication() { }

        protected CommonApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}

namespace Com.Evletro.Common.Droid.Util
{
    public static class AndroidDeviceAndAppInfo
    {
        public static string AppUriScheme { get; set; }
    }

    public static class ActivityExtensions
    {
        public static void InitActivity(this Android.App.Activity activity) { }
    }
}

namespace Com.Evletro.Companion.Droid
{
    public class CompanionActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity { }
}
