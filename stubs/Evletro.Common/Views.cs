// Stand-in for the framework's common views (Com.Evletro.Common.Views, .Views.Effects, .Efa.Views, .Page): plain Xamarin.Forms views.
using System.Collections.Generic;
using Com.Evletro.Common.Efa.Basic;
using Xamarin.Forms;

namespace Com.Evletro.Common.Views
{
    public static class MentzThickness
    {
        public static Xamarin.Forms.Thickness Thickness(double left, double top, double right, double bottom)
        {
            return new Xamarin.Forms.Thickness(left, top, right, bottom);
        }
    }

    public class MentzUnscaleableLabel : Label
    {
    }

    public class EvletroListView : ListView
    {
    }
}

namespace Com.Evletro.Common.Views.Effects
{
    public static class SwitchEffect
    {
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.CreateAttached("IsEnabled", typeof(bool), typeof(SwitchEffect), false);
        public static readonly BindableProperty TrackColorInactiveProperty = BindableProperty.CreateAttached("TrackColorInactive", typeof(Color), typeof(SwitchEffect), Color.Default);
        public static readonly BindableProperty TrackColorActiveProperty = BindableProperty.CreateAttached("TrackColorActive", typeof(Color), typeof(SwitchEffect), Color.Default);
        public static readonly BindableProperty ThumbColorActiveProperty = BindableProperty.CreateAttached("ThumbColorActive", typeof(Color), typeof(SwitchEffect), Color.Default);
        public static readonly BindableProperty ThumbColorInactiveProperty = BindableProperty.CreateAttached("ThumbColorInactive", typeof(Color), typeof(SwitchEffect), Color.Default);

        public static bool GetIsEnabled(BindableObject view) => (bool)view.GetValue(IsEnabledProperty);
        public static Color GetTrackColorInactive(BindableObject view) => (Color)view.GetValue(TrackColorInactiveProperty);
        public static Color GetTrackColorActive(BindableObject view) => (Color)view.GetValue(TrackColorActiveProperty);
        public static Color GetThumbColorActive(BindableObject view) => (Color)view.GetValue(ThumbColorActiveProperty);
        public static Color GetThumbColorInactive(BindableObject view) => (Color)view.GetValue(ThumbColorInactiveProperty);
    }

    public static class ListViewEffect
    {
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.CreateAttached("IsEnabled", typeof(bool), typeof(ListViewEffect), false);

        public static bool GetIsEnabled(BindableObject view) => (bool)view.GetValue(IsEnabledProperty);
    }

    public static class EntryEffect
    {
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.CreateAttached("IsEnabled", typeof(bool), typeof(EntryEffect), false);
        public static readonly BindableProperty IsAutoCompleteProperty = BindableProperty.CreateAttached("IsAutoComplete", typeof(bool), typeof(EntryEffect), true);
        public static readonly BindableProperty HasClearTextIconProperty = BindableProperty.CreateAttached("HasClearTextIcon", typeof(bool), typeof(EntryEffect), false);

        public static bool GetIsEnabled(BindableObject view) => (bool)view.GetValue(IsEnabledProperty);
        public static bool GetIsAutoComplete(BindableObject view) => (bool)view.GetValue(IsAutoCompleteProperty);
        public static bool GetHasClearTextIcon(BindableObject view) => (bool)view.GetValue(HasClearTextIconProperty);
    }
}

namespace Com.Evletro.Common.Efa.Views
{
    public class ClickableLabel : ContentView
    {
        public ClickableLabel(Label label)
        {
            Label = label;
            Content = label;
        }

        public Label Label { get; }
    }

    /// <summary>
    /// Lists the relation keys a ticket may be bought for, one label a key.
    /// </summary>
    public class TicketRelationIDSelectionView : ContentView
    {
        public TicketRelationIDSelectionView(List<RelationKey> relKeys, RelationKey selectedRelKey)
        {
            var layout = new StackLayout();
            foreach (RelationKey relKey in relKeys)
            {
                layout.Children.Add(new Label
                {
                    Text = GetRelationKeyDetail(relKey),
                    FontAttributes = relKey == selectedRelKey ? FontAttributes.Bold : FontAttributes.None
                });
            }
            Content = layout;
        }

        protected virtual string GetRelationKeyDetail(RelationKey relKey)
        {
            return relKey.Name ?? relKey.ID;
        }
    }
}

namespace Com.Evletro.Common.Page
{
    /// <summary>
    /// What a page controller reports to; the pages are not rebuilt.
    /// </summary>
    public interface PageControllerListener
    {
    }

    public class EvletroNavigationPage : NavigationPage
    {
        public EvletroNavigationPage(Xamarin.Forms.Page root) : base(root)
        {
        }
    }
}
