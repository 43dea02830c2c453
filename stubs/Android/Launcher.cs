// Stand-in for Android starting an app from a link: it resolves the link to an activity, creates the application, then starts the activity.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Android.App;
using Android.Content;
using Android.OS;

namespace AndroidStandIn
{
    public static class Launcher
    {
        /// <summary>
        /// Starts the app in <paramref name="appAssembly"/> for <paramref name="link"/> as Android would:
        /// the activity whose intent filter takes the view action and the link's scheme is created with an
        /// intent holding the link, after the assembly's [Application] class was created and its OnCreate() ran.
        /// Returns the started activity, or null (starting nothing) when no activity accepts the link.
        /// </summary>
        public static Activity Launch(Assembly appAssembly, string link)
        {
            if (!Uri.TryCreate(link, UriKind.Absolute, out var uri))
                return null;
            var activityType = appAssembly.GetTypes().FirstOrDefault(t =>
                typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttribute<ActivityAttribute>() != null &&
                t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.DataScheme == uri.Scheme && f.Actions.Contains(Intent.ActionView)));
            if (activityType == null)
                return null;

            var applicationType = appAssembly.GetTypes().FirstOrDefault(t =>
                typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null);
            if (applicationType != null)
                ((Application)Activator.CreateInstance(applicationType)).OnCreate();

            var activity = (Activity)Activator.CreateInstance(activityType);
            activity.Intent = new Intent(Intent.ActionView, link);
            var onCreate = activityType.GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(Bundle) }, null);
            try
            {
                onCreate.Invoke(activity, new object[] { null });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return activity;
        }
    }
}
