/*
 * Checks two templated views that are resolved through their TEMPLATE_TYPE: the date/time button
 * and the sidebar item. VisibleTexts reads the button's visible label texts in child order,
 * looking one level into nested grids. The button test clears the shared "DateTimeSetting" global
 * value at its start and end, so no other test sees its setting.
 */
using System;
using System.Linq;
using Com.Evletro.Common.Efa.Content;
using Com.Evletro.Common.Util;
using Com.Evletro.Companion.Template.Page;
using Com.Evletro.Companion.Views;
using Xamarin.Forms;
using Xunit;

namespace PelnoTec.Tests
{
    [Collection("App")]
    public class ViewTests
    {
        public ViewTests(AppFixture app)
        {
        }

        private static string[] VisibleTexts(View view)
        {
            // A nested grid that is visible is replaced by its children, and a hidden one is
            // dropped together with its labels. Grids nested deeper than that are not searched.
            return ((Grid)((ContentView)view).Content).Children.SelectMany(v => v is Grid g && g.IsVisible ? g.Children : new[] { v }.AsEnumerable())
                .OfType<Label>().Where(l => l.IsVisible).Select(l => l.Text).ToArray();
        }

        [Fact]
        public void DateTimeButtonShowsNowOrTheChosenDeparture()
        {
            GlobalDataManager.Instance.SetGlobalValue("DateTimeSetting", null);
            var button = (DateTimeButton)Activator.CreateInstance(DateTimeButton.TEMPLATE_TYPE);
            Assert.Equal(new[] { "Now" }, VisibleTexts(button));
            var clock = ((Grid)button.Content).Children.OfType<Image>().Single();
            // Only one Image is expected in the button content, and it shows this file.
            Assert.Equal("telvilia_circle_time", ((FileImageSource)clock.Source).File);

            var setting = new DateTimeSetting { Date = new DateTime(2024, 3, 5), Time = new TimeSpan(14, 30, 0), IsDepart = true };
            GlobalDataManager.Instance.SetGlobalValue("DateTimeSetting", setting);
            button.RefreshButtonContent();
            // A departure shows the heading, the date in dd/MM/yy form and the time in HH:mm form;
            // the test calls RefreshButtonContent after each change.
            Assert.Equal(new[] { "DEPARTS", "05/03/24", "14:30" }, VisibleTexts(button));

            setting.IsDepart = false;
            button.RefreshButtonContent();
            Assert.Equal("ARRIVALS", VisibleTexts(button)[0]);

            setting.Time = null;
            button.RefreshButtonContent();
            // A null Time brings back "Now" even though Date is still set.
            Assert.Equal(new[] { "Now" }, VisibleTexts(button));
            GlobalDataManager.Instance.SetGlobalValue("DateTimeSetting", null);
        }

        [Fact]
        public void SidebarItemHasItsSeparatorRowAcrossBothColumns()
        {
            var item = (MasterPageItemView)Activator.CreateInstance(MasterPageItemView.TEMPLATE_TYPE);

            // The third row is one unit high in absolute size and holds only the separator.
            Assert.Equal(3, item.RowDefinitions.Count);
            Assert.Equal(new GridLength(1, GridUnitType.Absolute), item.RowDefinitions[2].Height);
            var separator = (Grid)item.Children.Single(v => Grid.GetRow(v) == 2);
            Assert.Equal(2, Grid.GetColumnSpan(separator));
            // The separator spans both columns and is expected to have this background colour.
            Assert.Equal(Color.FromHex("#FFFFFF"), separator.BackgroundColor);
            // Two views share the first row.
            Assert.Equal(2, item.Children.Count(v => Grid.GetRow(v) == 0));
        }
    }
}
