/*
 * Xamarin.Forms resource dictionary whose entries are filled from its paired XAML at construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using Com.Evletro.Common.Views.Effects;
using Com.Evletro.Companion.Views;

namespace Com.Evletro.PelnoTec.Resources
{
    public partial class Styles_XF : ResourceDictionary
    {
        public Styles_XF()
        {
            // Loads the XAML-declared resources into this dictionary.
            InitializeComponent();
        }
    }
}
