// Stand-in for the framework's ticket shop product view (Com.Evletro.Common.Efa.MentzTicketing.Views): a plain layout; the region's view does the crawling.
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Evletro.Common.Efa.Basic;
using Com.Evletro.Common.Efa.MentzTicketing.Data;
using Com.Evletro.Common.Efa.MentzTicketing.Views.CustomOptions;
using Com.Evletro.Common.Http;
using Com.Evletro.Common.Util;
using Xamarin.Forms;

namespace Com.Evletro.Common.Efa.MentzTicketing.Views
{
    public class MentzTicketingProductViewState
    {
        public MentzTicketingProductViewState previousState;
        public List<MentzTicketingChildProduct> remainingChildProducts;
        public int level;
        public List<View> relatedViews = new List<View>();
    }

    /// <summary>
    /// Shows a product: one level per configurable option in the options grid, then the child
    /// product's custom options, the price and the add-to-cart button.
    /// </summary>
    public class MentzTicketingProductView : ContentView
    {
        protected Label _ticketname = new Label();
        protected Label _hintText = new Label();
        protected Label _priceText = new Label { IsVisible = false };
        protected Button _addtocartButton = new Button { IsEnabled = false };
        protected Grid _optionsGridLayout = new Grid();
        protected StackLayout _customOptionsLayout = new StackLayout();
        protected LinkedList<MentzTicketingProductViewState> _crawlingLevels = new LinkedList<MentzTicketingProductViewState>();
        protected MentzTicketingProduct _product;
        protected MentzTicketingProductData _predefinedProductData;
        protected MentzTicketingShoppingCartItem _currentShoppingCartItem;
        protected AbstractMentzTicketingCustomOptionView _originStopView;
        protected AbstractMentzTicketingCustomOptionView _destinationStopView;
        protected MentzTicketingRelationIdCustomOptionView _relationIdCustomOptionView;
        protected AbstractMentzTicketingCustomOptionView _originProductInstanceCustomOptionView;

        public MentzTicketingProductView()
        {
            _optionsGridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            _optionsGridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            Content = new StackLayout { Children = { _ticketname, _optionsGridLayout, _customOptionsLayout, _hintText, _priceText, _addtocartButton } };
        }

        /// <summary>
        /// Raised for an error the shop page shows.
        /// </summary>
        public event EventHandler<MentzTicketingError> Error;

        /// <summary>
        /// Raised when the product can only be bought from a trip.
        /// </summary>
        public event EventHandler JourneyRequestRequired;

        public MentzTicketingShoppingCartItem CurrentShoppingCartItem => _currentShoppingCartItem;

        /// <summary>
        /// Shows a product from its first level; predefined data comes from a trip.
        /// </summary>
        public void ShowProduct(MentzTicketingProduct product, MentzTicketingProductData predefinedProductData = null)
        {
            _product = product;
            _predefinedProductData = predefinedProductData;
            _ticketname.Text = product.Name;
            GoTo(0, product.ChildProducts, null);
        }

        protected virtual void GoTo(int level, List<MentzTicketingChildProduct> remainingChildProducts, Dictionary<MentzTicketingCustomOption, string> impliedCustomOptions)
        {
        }

        /// <summary>
        /// Builds a view per custom option not implied already; each value goes to the cart item.
        /// </summary>
        protected virtual void InitCustomOptions(MentzTicketingChildProduct virtualProduct, Dictionary<MentzTicketingCustomOption, string> impliedCustomOptions)
        {
            RemoveAllCustomOptionViews();
            foreach (MentzTicketingCustomOption customOption in virtualProduct.CustomOptions)
            {
                if (impliedCustomOptions != null && impliedCustomOptions.Keys.Any(co => co.Name == customOption.Name))
                    continue;

                AbstractMentzTicketingCustomOptionView view = null;
                if (customOption.Name == "relationId")
                    view = _relationIdCustomOptionView = new MentzTicketingRelationIdCustomOptionView(virtualProduct, customOption, OnCustomOptionValueChanged);
                else if (customOption.Name == "originProductInstance")
                    view = _originProductInstanceCustomOptionView = new MentzTicketingRelationIdCustomOptionView(virtualProduct, customOption, OnCustomOptionValueChanged);
                else if (customOption.Type == "date")
                    view = AppConfig.Instance.Ticketing_Customizer.CreateMentzTicketingDateTimeCustomOptionView(virtualProduct, customOption, OnCustomOptionValueChanged);

                if (view != null)
                    _customOptionsLayout.Children.Add(view);
            }
            TryToAllowPurchase();
        }

        private void OnCustomOptionValueChanged(object sender, AbstractMentzTicketingCustomOptionView.MentzTicketingCustomOptionViewArgs e)
        {
            _currentShoppingCartItem.AddCustomOption(e.Name, e.Value);
            HandleCustomOptionValueChanged(e.Name, e.Value);
            TryToAllowPurchase();
        }

        protected virtual void HandleCustomOptionValueChanged(string customOptionName, string value)
        {
        }

        public virtual void OnResponseReceived(HttpRequest request)
        {
        }

        public virtual void SetRelationKey(RelationKey relKey)
        {
            _relationIdCustomOptionView?.SetPredefinedValue(new List<RelationKey> { relKey });
        }

        protected void RemoveAllCustomOptionViews()
        {
            _customOptionsLayout.Children.Clear();
            _relationIdCustomOptionView = null;
            _originProductInstanceCustomOptionView = null;
        }

        /// <summary>
        /// The credit top-up view is not rebuilt.
        /// </summary>
        protected void RemoveCreditInfoView()
        {
        }

        protected void InitCreditInfoToViewState()
        {
            if (_product.CreditProductInfo?.ChargeSKU != null)
                UpdatePriceText();
        }

        protected void UpdatePriceText()
        {
            if (_currentShoppingCartItem == null)
                return;
            _ticketname.IsVisible = true;
            _priceText.Text = _currentShoppingCartItem.ChildProduct.Price.ToString("0.00", I18n.I18n.CULTURE) + " €";
            _priceText.IsVisible = true;
        }

        protected void InvokeError(MentzTicketingError error)
        {
            Error?.Invoke(this, error);
        }

        protected void InvokeJourneyRequestRequired()
        {
            JourneyRequestRequired?.Invoke(this, EventArgs.Empty);
        }

        protected void TryToAllowPurchase()
        {
            _addtocartButton.IsEnabled = _currentShoppingCartItem != null && _currentShoppingCartItem.IsReadyToPurchase();
        }
    }

    public class MentzTicketingBalanceViewCell : ViewCell
    {
        protected Grid _rootGrid = new Grid();

        public MentzTicketingBalanceViewCell()
        {
            View = _rootGrid;
        }

        /// <summary>
        /// The cell lays itself out for each order view model it is bound to.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext != null)
                Init();
        }

        protected virtual void Init()
        {
        }
    }
}
