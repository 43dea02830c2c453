using Mentz.Companion.Efa.Views.Point;

namespace ElbeZa.Views
{
    /// <summary>
    /// Map detail view of this app, also for parking areas; it keeps the framework's layout.
    /// </summary>
    public class TELVILIAOdvMapDetailView : OdvMapDetailView
    {
    }
}
