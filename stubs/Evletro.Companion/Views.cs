// Stand-in for the framework's companion views (Com.Evletro.Companion.Views, .Template.Page, Mentz.Companion.Efa.Views.Point): plain Xamarin.Forms views.
using System;
using Com.Evletro.Common.Efa.Content;
using Xamarin.Forms;

namespace Com.Evletro.Companion.Views
{
    /// <summary>
    /// The trip page's date-time button; the picker page behind it is not rebuilt.
    /// </summary>
    public class DateTimeButton : ContentView
    {
        public static Type TEMPLATE_TYPE { get; set; } = typeof(DateTimeButton);

        protected DateTimeSetting _dts;

        public DateTimeButton()
        {
            Init();
            RefreshButtonContent();
        }

        protected virtual void Init()
        {
        }

        public virtual void RefreshButtonContent()
        {
        }

        protected void Button_Tapped(object sender, EventArgs e)
        {
        }
    }

    public class OdvInputView : ContentView
    {
        public static readonly BindableProperty InputBackgroundColorProperty = BindableProperty.Create(nameof(InputBackgroundColor), typeof(Color), typeof(OdvInputView), Color.Default);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(OdvInputView), Color.Default);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(OdvInputView), Color.Default);

        public Color InputBackgroundColor
        {
            get => (Color)GetValue(InputBackgroundColorProperty);
            set => SetValue(InputBackgroundColorProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }
    }
}

namespace Com.Evletro.Companion.Template.Page
{
    /// <summary>
    /// A sidebar menu entry, bound to an entry with Icon and Title.
    /// </summary>
    public class MasterPageItemView : Grid
    {
        public static Type TEMPLATE_TYPE { get; set; } = typeof(MasterPageItemView);

        public MasterPageItemView()
        {
            Init();
        }

        /// <summary>
        /// The icon and the title, side by side over rows 0 and 1.
        /// </summary>
        protected virtual void Init()
        {
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var icon = new Image { WidthRequest = 24, HeightRequest = 24 };
            icon.SetBinding(Image.SourceProperty, "Icon");
            var title = new Label { VerticalOptions = LayoutOptions.Center };
            title.SetBinding(Label.TextProperty, "Title");
            Children.Add(icon, 0, 1, 0, 2);
            Children.Add(title, 1, 2, 0, 2);
        }
    }
}

namespace Mentz.Companion.Efa.Views.Point
{
    /// <summary>
    /// The map's detail view of a stop or place; the map is not rebuilt.
    /// </summary>
    public class OdvMapDetailView : ContentView
    {
        public static Type TEMPLATE_TYPE { get; set; } = typeof(OdvMapDetailView);
    }

    /// <summary>
    /// A parking object's content in the map's bottom sheet.
    /// </summary>
    public class BottomParkObjContentView : ContentView
    {
        public static Type TEMPLATE_TYPE { get; set; } = typeof(BottomParkObjContentView);
    }
}
