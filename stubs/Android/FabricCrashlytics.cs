// Stand-in for the Fabric and Crashlytics bindings; crash reporting is not rebuilt.
namespace Fabric
{
    public class Kit { }

    public class Fabric
    {
        public static Fabric With(Android.Content.Context context, params Kit[] kits) => new Fabric();
    }
}

namespace Crashlytics
{
    public class Crashlytics : Fabric.Kit { }
}
