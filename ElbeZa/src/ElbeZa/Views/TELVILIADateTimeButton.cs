/*
 * Builds a tappable date-time button that shows either a "Now" caption or a departs/arrives
 * caption with a stacked date and time, with a clock icon beside it. Init builds the layout, and
 * InitDateTimeView creates the date-time grid first, hidden. RefreshButtonContent later reads the
 * shared DateTimeSetting into _dts and switches which view is visible. SetDateTimeView fills the
 * labels from GetDateString and GetTimeString, and both of those read _dts, so _dts has to be
 * assigned before either runs. Taps anywhere on the button go to Button_Tapped.
 */
using System;
using Com.Evletro.Common.Efa.Content;
using Com.Evletro.Common.Extensions;
using Com.Evletro.Common.Util;
using Com.Evletro.Common.Util.Helpers;
using Com.Evletro.Common.Views;
using Mentz.Companion.Views;
using Xamarin.Forms;

namespace ElbeZa.Views
{
    /// <summary>
    /// Date-time button that shows "Now" plus a clock icon, or departure/arrival with a date and
    /// time when a date-time setting exists.
    /// </summary>
    public class TELVILIADateTimeButton : Com.Evletro.Companion.Views.DateTimeButton
    {
        /// <summary>
        /// Visible by default. RefreshButtonContent hides it once a setting with both a date and a
        /// time exists.
        /// </summary>
        private MentzUnscaleableLabel _nowLabel;
        private Grid _dateTimeView;
        private MentzUnscaleableLabel _date;
        private MentzUnscaleableLabel _time;
        /// <summary>
        /// Caption to the left of the date and time. SetDateTimeView switches its text between
        /// departs and arrivals.
        /// </summary>
        private MentzUnscaleableLabel _departure;


        protected override void Init()
        {
            // Must run first, because Init places _dateTimeView in the grid below.
            InitDateTimeView();

            VerticalOptions = LayoutOptions.Start;
            HorizontalOptions = LayoutOptions.Start;

            // Two auto-sized columns in one row: column 0 holds the "Now" label or the date-time
            // view, and column 1 holds the clock icon.
            var root = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                Padding = new Thickness(4, 4, 4, 4)
            };
            root.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = Xamarin.Forms.GridLength.Auto
            });
            root.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = Xamarin.Forms.GridLength.Auto
            });
            root.RowDefinitions.Add(new RowDefinition
            {
                Height = Xamarin.Forms.GridLength.Auto
            });

            _nowLabel = new MentzUnscaleableLabel
            {
                Text = Com.Evletro.Common.I18n.I18n.Get("Now"),
                FontSize = 20,
                Margin = Com.Evletro.Common.Views.MentzThickness.Thickness(0, 0, 8, 0),
                VerticalOptions = LayoutOptions.Center,
                TextColor = (Xamarin.Forms.Color)Application.Current.Resources["SecondaryColor"]
            };
            // Puts the label in the accessibility tree so screen readers can reach it.
            _nowLabel.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);

            var clock = new Xamarin.Forms.Image
            {
                WidthRequest = 20,
                HeightRequest = 20,
                Source = ImageHelper.GetImageSource("telvilia_circle_time", isLocalFile: true),
                VerticalOptions = LayoutOptions.Center
            };

            root.Children.Add(_nowLabel, 0, 0);
            // The "Now" label and the date-time view share the same cell; visibility decides which
            // one shows.
            root.Children.Add(_dateTimeView, 0, 0);
            root.Children.Add(clock, 1, 0);

            // The recognizer sits on the root grid, so a tap on the caption, the date-time view or
            // the icon all reach Button_Tapped.
            var tapRecognizer = new Xamarin.Forms.TapGestureRecognizer();
            tapRecognizer.Tapped += Button_Tapped;
            root.GestureRecognizers.Add(tapRecognizer);

            // Content is assigned last, after every child is already in the grid.
            Content = root;
        }

        private void InitDateTimeView()
        {
            // The small right margin keeps the date-time block apart from the clock icon in the
            // next column.
            _dateTimeView = new Grid
            {
                Margin = Com.Evletro.Common.Views.MentzThickness.Thickness(0, 0, 2, 0)
            };
            _dateTimeView.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
            _dateTimeView.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = Xamarin.Forms.GridLength.Auto
            });
            _dateTimeView.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = Xamarin.Forms.GridLength.Auto
            });
            _dateTimeView.RowDefinitions.Add(new RowDefinition
            {
                Height = Xamarin.Forms.GridLength.Auto
            });
            _dateTimeView.RowDefinitions.Add(new RowDefinition
            {
                Height = Xamarin.Forms.GridLength.Auto
            });

            _date = new MentzUnscaleableLabel
            {
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                TextColor = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["SecondaryColor"],
                HorizontalOptions = Xamarin.Forms.LayoutOptions.Center
            };

            // The negative top margin of 4 pulls the time up under the date so the pair stays
            // compact.
            _time = new MentzUnscaleableLabel
            {
                FontSize = 16,
                FontAttributes = FontAttributes.Bold,
                TextColor = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["SecondaryColor"],
                Margin = Com.Evletro.Common.Views.MentzThickness.Thickness(0, -4, 0, 0),
                HorizontalOptions = Xamarin.Forms.LayoutOptions.Center
            };

            // Starts with the departs caption. SetDateTimeView overwrites it from IsDepart on each
            // refresh.
            _departure = new MentzUnscaleableLabel
            {
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                TextColor = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["SecondaryColor"],
                VerticalOptions = LayoutOptions.Center,
                Text = Com.Evletro.Common.I18n.I18n.Get("Departs").ToUpper(),
                Margin = Com.Evletro.Common.Views.MentzThickness.Thickness(0, 0, 8, 0)
            };

            // The departs/arrives caption spans both rows, to the left of the stacked date and
            // time.
            _dateTimeView.Children.Add(_departure, 0, 1, 0, 2);
            _dateTimeView.Children.Add(_date, 1, 0);
            _dateTimeView.Children.Add(_time, 1, 1);

            // Hidden until RefreshButtonContent finds both a date and a time.
            _dateTimeView.IsVisible = false;
        }

        private void SetDateTimeView(bool isDepart)
        {
            // Guards against a call before InitDateTimeView has created the labels.
            if (_date == null || _time == null)
                return;
            _date.Text = GetDateString();
            _time.Text = GetTimeString();
            _dateTimeView.IsVisible = true;
            // Both captions are uppercased, matching the default text set in InitDateTimeView.
            _departure.Text = isDepart ? Com.Evletro.Common.I18n.I18n.Get("Departs").ToUpper() : Com.Evletro.Common.I18n.I18n.Get("Arrivals").ToUpper();
            // Gives screen readers one combined phrase, e.g. "DEPARTS 05/03/24 14:30".
            _dateTimeView.SetAutomationProperties(_departure.Text + " " + _date.Text + " " + _time.Text);
        }

        public override void RefreshButtonContent()
        {
            // Re-read on every refresh, so the button follows the shared setting. Both Date and
            // Time must be set, otherwise "Now" is shown.
            _dts = GlobalDataManager.Instance.GetGlobalValue("DateTimeSetting") as DateTimeSetting;
            if (_dts != null && _dts.Date.HasValue && _dts.Time.HasValue)
            {
                // This branch changes visibility on the calling thread. The else branch posts its
                // changes through Device.BeginInvokeOnMainThread, so they run later on the UI
                // thread.
                if (_nowLabel != null)
                    _nowLabel.IsVisible = false;

                SetDateTimeView(_dts.IsDepart);
            }
            else
                Device.BeginInvokeOnMainThread(() =>
                {
                    _dateTimeView.IsVisible = false;
                    _nowLabel.IsVisible = true;
                });
        }

        private string GetDateString()
        {
            // Stays empty when _dts is null or lacks a date or a time.
            string result = "";

            var culture = Com.Evletro.Common.I18n.I18n.CULTURE;

            if (_dts != null && _dts.Date.HasValue && _dts.Time.HasValue)
            {
                // Takes the calendar day from Date and the hours and minutes from Time, and drops
                // any seconds. For example, Date 2024-03-05 with Time 14:30:45 gives 2024-03-05
                // 14:30:00.
                var tmp = new DateTime(_dts.Date.Value.Year, _dts.Date.Value.Month, _dts.Date.Value.Day, _dts.Time.Value.Hours, _dts.Time.Value.Minutes, 0);
                // A fixed two-digit-year pattern, e.g. 5 March 2024 gives "05/03/24". The culture
                // only affects the separator.
                result = tmp.ToString("dd/MM/yy", culture);
            }

            return result;
        }

        private string GetTimeString()
        {
            string result = "";

            var culture = Com.Evletro.Common.I18n.I18n.CULTURE;

            if (_dts != null && _dts.Date.HasValue && _dts.Time.HasValue)
            {
                // Builds the same combined value as GetDateString, but only the time part appears
                // in the result.
                var tmp = new DateTime(_dts.Date.Value.Year, _dts.Date.Value.Month, _dts.Date.Value.Day, _dts.Time.Value.Hours, _dts.Time.Value.Minutes, 0);
                // "t" is the culture's short time pattern, so the clock format follows
                // I18n.CULTURE. Seconds are always zero.
                result = tmp.ToString("t", culture);
            }

            return result;
        }
    }
}
