// Stand-in for ZXing.Net.Mobile.Forms' Android namespace, which the app imports without using a type from it.
namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform { }
}
