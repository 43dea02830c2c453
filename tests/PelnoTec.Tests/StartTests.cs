/*
 * Confirms that starting the app through the fixture sets up the Android activity, the toolbar
 * layout, the config type, a theme colour resource, and the request and ticketing customizers that
 * the other test classes use.
 */
using Com.Evletro.Common.Util;
using ElbeZa;
using ElbeZa.Util;
using Xamarin.Forms;
using Xunit;

namespace PelnoTec.Tests
{
    [Collection("App")]
    public class StartTests
    {
        /// <summary>
        /// This is kept only so the test can read the activity that the fixture started.
        /// </summary>
        private readonly AppFixture _app;

        public StartTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void LinkStartsActivityWithAppConfigThemeAndCustomizers()
        {
            Assert.IsType<Droid.MainActivity>(_app.Activity);
            Assert.Equal(Droid.Resource.Layout.toolbar, Xamarin.Forms.Platform.Android.FormsAppCompatActivity.ToolbarResource);
            Assert.IsType<CysaBexAppConfig>(AppConfig.Instance);
            Assert.Equal(Color.FromHex("#9B004B"), (Color)Application.Current.Resources["SecondaryColor"]);
            Assert.IsType<TELVILIARequestCustomizer>(AppConfig.Instance.Request_Customizer);
            Assert.IsType<TELVILIATicketingCustomizer>(AppConfig.Instance.Ticketing_Customizer);
        }
    }
}
