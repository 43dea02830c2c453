using Com.Evletro.Common.Page;
using Com.Evletro.Common.Util;
using Com.Evletro.PelnoTec.Resources;
using Xamarin.Forms;

namespace PelnoTec
{
    /// <summary>
    /// The shared app: theme, config and the navigation root.
    /// </summary>
    public class App : Application
    {
        public App()
        {
            // The theme comes first, since the config's views read its styles.
            Resources = new Styles_XF();
            AppConfig.Instance = new CysaBexAppConfig();
            MainPage = new EvletroNavigationPage(new ContentPage());
        }
    }
}
