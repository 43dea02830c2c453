/*
 * Creates the activity that hosts the Xamarin.Forms app: it records the link scheme and toolbar
 * layout, starts crash reporting, initializes Forms, loads the shared App, and then runs the
 * shared activity setup.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Com.Evletro.Companion.Droid;
using Com.Evletro.Common.Droid.Util;
using Android.Runtime;
using Xamarin.Forms;
using ApplicationInfo = Android.Content.PM.ApplicationInfo;
using Intent = Android.Content.Intent;
using Xamarin.Forms.Platform.Android;

namespace PelnoTec.Droid
{
    /// <summary>
    /// Not the launcher; reached through another entry point or a "pelnotec:" link. SingleTask
    /// keeps one instance, so a link opened while running reuses it.
    /// </summary>
    [Activity(Label = "@string/app_name", Icon = "@drawable/icon", MainLauncher = false,     
        ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize,
        LaunchMode = Android.Content.PM.LaunchMode.SingleTask,
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait
    )]
    [IntentFilter(
          new[] { Android.Content.Intent.ActionView },
          Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable },
          DataScheme = "pelnotec")]    
    public class MainActivity : CompanionActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            // Holds the same scheme as the intent filter above, assigned before any base or Forms
            // setup runs.
            AndroidDeviceAndAppInfo.AppUriScheme = "pelnotec";
            // Must be assigned before base.OnCreate, which builds the toolbar from this layout.
            FormsAppCompatActivity.ToolbarResource = Resource.Layout.toolbar;
            Fabric.Fabric.With(this, new Crashlytics.Crashlytics());  
            base.OnCreate(bundle);
            // Flags take effect only when set before Forms.Init.
            Forms.SetFlags("FastRenderers_Experimental");
            Forms.Init(this, bundle);

            LoadApplication(new App());

            // Runs last, after the Forms app has been loaded.
            this.InitActivity();
        }

    }
}
