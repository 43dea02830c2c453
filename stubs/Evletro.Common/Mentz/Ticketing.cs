// Stand-in for the framework's ticket detail page and ticket data helper (Mentz.Companion.*), kept beside the ticketing customizer that creates them.
using System.Collections.Generic;
using Com.Evletro.Common.Efa.Basic;
using Com.Evletro.Common.Efa.MentzTicketing.Data;
using Xamarin.Forms;

namespace Mentz.Companion.Template.Page
{
    /// <summary>
    /// A bought ticket: the stack of labels is filled from the ticket bound to the page.
    /// </summary>
    public class MentzTicketingDetailPage : ContentPage
    {
        protected Label _productName, _validFrom, _validUntil, _originPlace, _locationInfoPlace, _locationInfoStop, _locationInfoArea, _relationId, _ticketHolder;

        public MentzTicketingDetailPage()
        {
            var layout = new StackLayout();
            FillCustomOptionInfoLayout(layout);
            Content = layout;
        }

        protected virtual void FillCustomOptionInfoLayout(StackLayout layout)
        {
            _ticketHolder = new Label();
            _productName = new Label();
            _validFrom = new Label();
            _validUntil = new Label();
            _originPlace = new Label();
            _locationInfoPlace = new Label();
            _locationInfoStop = new Label();
            _locationInfoArea = new Label();
            _relationId = new Label();
            foreach (Label label in new[] { _ticketHolder, _productName, _validFrom, _validUntil, _originPlace, _locationInfoPlace, _locationInfoStop, _locationInfoArea, _relationId })
                layout.Children.Add(label);
        }

        /// <summary>
        /// Product name and holder always show; the other labels only with a value.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (!(BindingContext is MentzTicketingPurchasedTicket ticket))
                return;
            _productName.Text = ticket.ProductName;
            _ticketHolder.Text = ticket.TicketHolder;
            Show(_validFrom, ticket.ValidFrom);
            Show(_validUntil, ticket.ValidUntil);
            Show(_originPlace, ticket.OriginPlace);
            Show(_locationInfoPlace, ticket.LocationInfoPlace);
            Show(_locationInfoStop, ticket.LocationInfoStop);
            Show(_locationInfoArea, ticket.LocationInfoArea);
            Show(_relationId, ticket.RelationId);
        }

        private static void Show(Label label, string text)
        {
            label.Text = text;
            label.IsVisible = text != null;
        }
    }
}

namespace Mentz.Companion.Efa.MentzTicketing
{
    public class MentzTicketingManagerHelper
    {
        /// <summary>
        /// The data a trip and a ticket give a child product: one value per custom option.
        /// </summary>
        public MentzTicketingProductData CreateProductData(MentzTicketingChildProduct childProduct, Ticket ticket, Trip trip)
        {
            var productData = new MentzTicketingProductData { ChildProduct = childProduct, ConfigurableOptions = childProduct.ConfigurableOptions };
            foreach (MentzTicketingCustomOption customOption in childProduct.CustomOptions)
                productData.CustomOptions[customOption] = GetValueForCustomOptionKey(customOption.Name, childProduct, ticket, trip, childProduct.CustomOptions);
            FillAdditionalProductData(productData, ticket, trip);
            return productData;
        }

        protected virtual string GetValueForCustomOptionKey(string key, MentzTicketingChildProduct childProduct, Ticket ticket, Trip trip, List<MentzTicketingCustomOption> allCustomOptions = null)
        {
            return null;
        }

        protected virtual void FillAdditionalProductData(MentzTicketingProductData productData, Ticket ticket, Trip trip)
        {
        }
    }
}
