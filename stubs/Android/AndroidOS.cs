// Stand-in for Xamarin.Android's Android.OS.Bundle and Android.Runtime.JniHandleOwnership.
namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { }
}
