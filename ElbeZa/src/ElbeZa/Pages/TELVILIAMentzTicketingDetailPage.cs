/*
 * Builds the option-info area of the ticketing detail page as a vertical stack of labels. Each
 * label is stored in a base-class field and appended to the layout in a fixed order, which is the
 * order they appear on screen. The product name is bold, in the medium style, with a 3-unit bottom
 * margin. All other labels use the small style and word-wrap. The validity, origin, location, area
 * and relation labels start hidden; only the product name and the ticket holder are visible when
 * the layout is first built.
 */
using Com.Evletro.Common.Views;
using Mentz.Companion.Template.Page;
using Xamarin.Forms;

namespace ElbeZa.Pages
{
    public class TELVILIAMentzTicketingDetailPage: MentzTicketingDetailPage
    {
        /// <summary>
        /// Assigns new label instances to the inherited fields each time it runs, so any earlier
        /// references held in those fields are replaced.
        /// </summary>
        protected override void FillCustomOptionInfoLayout(StackLayout layout)
        {
            _productName = new Label
            {
                Style = Application.Current.Resources["LabelMediumStyle"] as Style,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.WordWrap,
                Margin = MentzThickness.Thickness(0, 0, 0, 3)
            };
            // The order of the Children.Add calls sets the display order, from the product name at
            // the top to the ticket holder at the bottom.
            layout.Children.Add(_productName);

            _validFrom = new Label
            {
                Style = Application.Current.Resources["LabelSmallStyle"] as Style,
                LineBreakMode = LineBreakMode.WordWrap,
                IsVisible = false
            };
            layout.Children.Add(_validFrom);

            _validUntil = new Label
            {
                Style = Application.Current.Resources["LabelSmallStyle"] as Style,
                LineBreakMode = LineBreakMode.WordWrap,
                IsVisible = false
            };
            layout.Children.Add(_validUntil);

            _originPlace = new Label
            {
                Style = Application.Current.Resources["LabelSmallStyle"] as Style,
                LineBreakMode = LineBreakMode.WordWrap,
                IsVisible = false
            };
            layout.Children.Add(_originPlace);

            _locationInfoPlace = new Label
            {
                Style = Application.Current.Resources["LabelSmallStyle"] as Style,
                LineBreakMode = LineBreakMode.WordWrap,
                IsVisible = false
            };
            layout.Children.Add(_locationInfoPlace);
            _locationInfoStop = new Label
            {
                Style = Application.Current.Resources["LabelSmallStyle"] as Style,
                LineBreakMode = LineBreakMode.WordWrap,
                IsVisible = false
            };
            layout.Children.Add(_locationInfoStop);
            _locationInfoArea = new Label
            {
                Style = Application.Current.Resources["LabelSmallStyle"] as Style,
                LineBreakMode = LineBreakMode.WordWrap,
                IsVisible = false
            };
            layout.Children.Add(_locationInfoArea);

            _relationId = new Label
            {
                Style = Application.Current.Resources["LabelSmallStyle"] as Style,
                LineBreakMode = LineBreakMode.WordWrap,
                IsVisible = false
            };
            layout.Children.Add(_relationId);
            // Unlike the labels before it, this one has no IsVisible = false, so the ticket holder
            // shows by default.
            _ticketHolder = new Label
            {
                Style = Application.Current.Resources["LabelSmallStyle"] as Style,
                LineBreakMode = LineBreakMode.WordWrap
            };

            layout.Children.Add(_ticketHolder);
        }
    }
}
