using Mentz.Companion.Efa.Views.Point;

namespace ElbeZa.Views
{
    /// <summary>
    /// Parking object content of this app's bottom sheet; it keeps the framework's layout.
    /// </summary>
    public class TELVILIABottomParkObjContentView : BottomParkObjContentView
    {
    }
}
