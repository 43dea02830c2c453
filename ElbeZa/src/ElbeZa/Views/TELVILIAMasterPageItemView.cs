/*
 * Adds a one-pixel separator line beneath each menu item after the base layout is built.
 */
using Com.Evletro.Companion.Template.Page;
using Xamarin.Forms;

namespace ElbeZa.Views
{
    public class TELVILIAMasterPageItemView : MasterPageItemView
    {
        public TELVILIAMasterPageItemView() : base() {}

        protected override void Init()
        {
            base.Init();

            // This fixed one-pixel row holds the separator. It has to be added after base.Init so
            // the base rows come first.
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Absolute) });

            var seperator = new Grid
            {
                HeightRequest = 1,
                BackgroundColor = (Color)Application.Current.Resources["SidebarMenuPrimaryTextColor"]
            };
            // The separator spans two columns from column 0 and sits in row 2.
            seperator.SetValue(Grid.ColumnSpanProperty, 2);
            seperator.SetValue(Grid.ColumnProperty, 0);
            seperator.SetValue(Grid.RowProperty, 2);
            Children.Add(seperator);
        }
    }
}
