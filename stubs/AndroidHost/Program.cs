// Stand-in for the Android device: starts the app's Android head from a link, e.g. "pelnotec://start".
using System;

if (args.Length != 1)
{
    Console.Error.WriteLine("usage: AndroidHost <link>, e.g. pelnotec://start");
    return 1;
}
var activity = AndroidStandIn.Launcher.Launch(typeof(PelnoTec.Droid.MainActivity).Assembly, args[0]);
if (activity == null)
{
    Console.Error.WriteLine($"No activity accepts {args[0]}");
    return 1;
}
Console.WriteLine($"Started {activity.GetType().FullName}");
Console.WriteLine($"Main page: {Xamarin.Forms.Application.Current?.MainPage?.GetType().FullName ?? "none"}");
return 0;
