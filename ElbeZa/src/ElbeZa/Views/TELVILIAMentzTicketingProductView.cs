/*
 * Builds a ticket product selection screen as a chain of view states. GoTo adds one selector row
 * per configurable option, and each choice filters the remaining child products through
 * MentzTicketingProductCrawler and calls GoTo for the next level, which first removes the rows and
 * states of that level and deeper. When no configurable option is left, GoTo creates the current
 * shopping cart item and, for several remaining variants, a list of candidate items, then shows
 * custom options on the main thread. Stop zone responses and SetRelationKey later pick the
 * candidate whose price level matches a relation key, swap its child product into the current
 * item, and refresh credit info and price. HandleCustomOptionValueChanged keeps derived custom
 * options, such as validity dates and origin zones, in step with the user's input.
 */
using System;

using Xamarin.Forms;
using System.Collections.Generic;
using Com.Evletro.Common.Util;
using Com.Evletro.Common.Views;
using System.Linq;
using Com.Evletro.Common.Efa.Basic;
using Com.Evletro.Common.Http;
using Com.Evletro.Common.Efa.MentzTicketing.Data;
using Com.Evletro.Common.Efa.MentzTicketing;
using Com.Evletro.Common.Efa.MentzTicketing.Views;
using Com.Evletro.Common.Efa.MentzTicketing.Views.ConfigurableOptions;
using Com.Evletro.Common.I18n;
using Com.Evletro.Common.Extensions;
using Com.Evletro.Common.Efa.MentzTicketing.Views.CustomOptions;
using Com.Evletro.Common.Efa.Http.Point;
using Com.Evletro.Common.Http.Basic;

namespace ElbeZa.Views
{
    /// <summary>
    /// Overrides the base product view's crawl, custom option setup and relation key handling. The
    /// shown members rely on inherited fields such as _crawlingLevels, _currentShoppingCartItem,
    /// _predefinedProductData and _optionsGridLayout.
    /// </summary>
    public class TELVILIAMentzTicketingProductView : MentzTicketingProductView
    {
        /// <summary>
        /// Candidate items, one per remaining child product. They are built only when GoTo runs out
        /// of configurable options with products still left, and the field is null otherwise. Each
        /// GoTo resets it, and OnResponseReceived and SetRelationKey read it to choose the variant
        /// whose price level matches a relation key.
        /// </summary>
        private List<MentzTicketingShoppingCartItem> _pendingShoppingCartItems;

        public TELVILIAMentzTicketingProductView() : base()
        {
        }

        /// <summary>
        /// Go to the specified crawling / view state level.
        /// </summary>
        /// <param name="level">Level.</param>
        /// <param name="remainingChildProducts">Remaining child products.</param>
        /// <param name="impliedCustomOptions"></param>
        protected override void GoTo(int level, List<MentzTicketingChildProduct> remainingChildProducts, Dictionary<MentzTicketingCustomOption, string> impliedCustomOptions)
        {
            // Each call starts from a clean slate. The ticket name and price stay hidden and the
            // add-to-cart button stays disabled until a later step finds a purchasable item, and
            // both the current item and the candidates are dropped.
            _ticketname.IsVisible = false;
            _addtocartButton.IsEnabled = false;
            _priceText.IsVisible = false;

            _currentShoppingCartItem = null;
            _pendingShoppingCartItems = null;

            // Going back to a level at or below the current depth discards that level and every
            // deeper one. Example: with states for levels 0 to 3 and level 1, the rows of states
            // 1, 2 and 3 leave the grid and those states are removed, keeping state 0. With level
            // equal to the count, nothing is removed from the list, but custom option views,
            // credit info and the stop views are still cleared.
            if (_crawlingLevels.Count >= level)
            {
                RemoveAllCustomOptionViews();
                RemoveCreditInfoView();

                _originStopView = null;
                _destinationStopView = null;

                // States are collected first and removed afterwards, so the positions used by
                // ElementAt stay valid while the list is walked.
                var removeList = new List<MentzTicketingProductViewState>();
                for (var i = level; i < _crawlingLevels.Count; i++)
                {
                    foreach (var v in _crawlingLevels.ElementAt(i).relatedViews)
                    {
                        _optionsGridLayout.Children.Remove(v);
                    }

                    removeList.Add(_crawlingLevels.ElementAt(i));
                }

                foreach (var startState in removeList)
                {
                    _crawlingLevels.Remove(startState);
                }
            }

            // The new state links to the deepest remaining state, which is the last node of the
            // linked list, so the chain of states mirrors the levels chosen so far.
            var viewState = new MentzTicketingProductViewState();
            if (_crawlingLevels.Count > 0)
            {
                viewState.previousState = _crawlingLevels.Last.Value;
            }
            viewState.remainingChildProducts = remainingChildProducts;
            viewState.level = level;

            MentzTicketingConfigurableOption cho = null;
            // If a configurable option exists for this level, it is shown. Otherwise every
            // configurable option has been chosen, and the crawl ends in one of the two branches
            // below.
            if (_product.ConfigurableOptions.Count > level)
                cho = _product.ConfigurableOptions[level];
            else
            {
                // Multiple products remaining, but no configurable left
                if (remainingChildProducts.Count > 0)
                {
                    _crawlingLevels.AddLast(viewState);
                    MentzLogger.d("MentzTicketingProductView - RemainingChildProducts=" + remainingChildProducts.Count + ", querying custom options");

                    // One candidate is built per remaining child product, each carrying the
                    // implied custom options, so the right variant can be swapped in once a
                    // relation key names its price level.
                    _pendingShoppingCartItems = new List<MentzTicketingShoppingCartItem>();
                    foreach (var remainingChildProduct in remainingChildProducts)
                    {
                        var pendingItem = new MentzTicketingShoppingCartItem(remainingChildProduct);
                        // If any candidate can only be bought through the journey planner and
                        // there is no predefined product data, control passes to a journey
                        // request. The loop stops before the remaining candidates are built.
                        if (pendingItem.IsOnlyFromJourneyPlanner && _predefinedProductData == null)
                        {
                            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => { _hintText.IsVisible = false; });
                            InvokeJourneyRequestRequired();
                            return;
                        }

                        if (impliedCustomOptions != null)
                        {
                            foreach (MentzTicketingCustomOption co in impliedCustomOptions.Keys)
                            {
                                pendingItem.AddCustomOption(co.Name, impliedCustomOptions[co]);
                            }
                        }
                        _pendingShoppingCartItems.Add(pendingItem);
                    }

                    // A provisional item built from the first candidate, with the implied options.
                    // Its child product is replaced once the matching price level is found.
                    _currentShoppingCartItem = new MentzTicketingShoppingCartItem(_pendingShoppingCartItems[0].ChildProduct);
                    // The provisional item is a new item and not one of the candidates, so the
                    // implied options are added to it separately.
                    if (impliedCustomOptions != null)
                    {
                        foreach (MentzTicketingCustomOption co in impliedCustomOptions.Keys)
                        {
                            _currentShoppingCartItem.AddCustomOption(co.Name, impliedCustomOptions[co]);
                        }
                    }

                    // This is true when the state chain holds one state per configurable option
                    // plus this final one. Example: with two configurable options, states for
                    // levels 0, 1 and 2 give 2 == 3 - 1, so credit info is set up.
                    if (_product.ConfigurableOptions.Count == _crawlingLevels.Count - 1)
                    {
                        InitCreditInfoToViewState();
                    }
                    // Custom options are built on the main thread from the first remaining
                    // product. The item's child product may be replaced later by the price level
                    // match.
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() => { InitCustomOptions(remainingChildProducts[0], impliedCustomOptions); });
                    return;
                }
                else
                {
                    // This branch is reached with an empty product list, so only the price text
                    // and credit info can change. The journey planner check, the implied options
                    // and the custom option setup below are all skipped because the item is null.
                    _crawlingLevels.AddLast(viewState);
                    MentzLogger.d("MentzTicketingProductView - RemainingChildProducts=" + remainingChildProducts.Count + ", querying custom options");

                    // With no child product left there is no item, and no custom options to show.
                    _currentShoppingCartItem = remainingChildProducts.Count > 0 ? new MentzTicketingShoppingCartItem(remainingChildProducts[0]) : null;
                    if (remainingChildProducts.Count == 0)
                    {
                        // Only update the price text if there is no credit option view, otherwise InitCreditInfoToViewState will handle it
                        if (_product.CreditProductInfo == null || _product.CreditProductInfo.ChargeSKU == null)
                        {
                            UpdatePriceText();
                        }
                    }

                    if (_currentShoppingCartItem != null && _currentShoppingCartItem.IsOnlyFromJourneyPlanner && _predefinedProductData == null)
                    {
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() => { _hintText.IsVisible = false; });
                        InvokeJourneyRequestRequired();
                        return;
                    }

                    if (impliedCustomOptions != null && _currentShoppingCartItem != null)
                    {
                        foreach (MentzTicketingCustomOption co in impliedCustomOptions.Keys)
                        {
                            _currentShoppingCartItem.AddCustomOption(co.Name, impliedCustomOptions[co]);
                        }
                    }

                    if (_product.ConfigurableOptions.Count == _crawlingLevels.Count - 1)
                    {
                        InitCreditInfoToViewState();
                    }
                    if (_currentShoppingCartItem != null)
                    {
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() => {
                            InitCustomOptions(remainingChildProducts[0], impliedCustomOptions);
                        });
                    }

                    return;
                }
            }

            // Collects the values the remaining child products offer for this level's option key.
            // The number of values and whether they are equal decide if the level shows a
            // selector.
            List<MentzTicketingConfigurableOption> availableChildProductOptions = MentzTicketingProductCrawler.FindConfigurableOptions(viewState.remainingChildProducts, cho.Key);

            // If we find options with the same detailed value (e.g. "two different options which both are zero tariff zones"),
            // skip those steps
            Boolean allConfigurableValuesAreEqual = false;
            // With one option or none, the flag stays false. Example: values "0" and "0" set it to
            // true, while "0" and "1" clear it at the second value, and it stays false for the
            // rest.
            if (availableChildProductOptions.Count > 1)
            {
                allConfigurableValuesAreEqual = true;
                string previousValue = null;
                foreach (MentzTicketingConfigurableOption mtco in availableChildProductOptions)
                {
                    if (previousValue != null && !mtco.Value.Equals(previousValue))
                    {
                        allConfigurableValuesAreEqual = false;
                    }
                    previousValue = mtco.Value;
                }
            }

            // Because && binds tighter than ||, the level is skipped when no value is left, or
            // when all values match and this is not the first level. At level 0, equal values
            // still get a selector. A skip ends the crawl here without going to level + 1.
            if (availableChildProductOptions.Count == 0 || allConfigurableValuesAreEqual && level > 0)
            {
                _crawlingLevels.AddLast(viewState);
                MentzLogger.d("MentzTicketingProductView - RemainingChildProducts=" + remainingChildProducts.Count + ", querying custom options");

                // Uses the first remaining product, so this path expects at least one.
                // UpdatePriceText runs only when no value is left, not when the values are all
                // equal.
                _currentShoppingCartItem = new MentzTicketingShoppingCartItem(remainingChildProducts[0]);
                if (availableChildProductOptions.Count == 0)
                {
                    // Only update the price text if there is no credit option view, otherwise InitCreditInfoToViewState will handle it
                    if (_product.CreditProductInfo == null || _product.CreditProductInfo.ChargeSKU == null)
                    {
                        UpdatePriceText();
                    }
                }

                if (_currentShoppingCartItem.IsOnlyFromJourneyPlanner && _predefinedProductData == null)
                {
                    Xamarin.Forms.Device.BeginInvokeOnMainThread(() => { _hintText.IsVisible = false; });
                    InvokeJourneyRequestRequired();
                    return;
                }

                if (impliedCustomOptions != null)
                {
                    foreach (MentzTicketingCustomOption co in impliedCustomOptions.Keys)
                    {
                        _currentShoppingCartItem.AddCustomOption(co.Name, impliedCustomOptions[co]);
                    }
                }

                // Custom options are set up on the main thread after the item has received its
                // implied options.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => { InitCustomOptions(remainingChildProducts[0], impliedCustomOptions); });

                return;
            }

            // Options without a descriptor get a plain label-and-picker row. Options with a
            // descriptor are handled by the descriptor views further down.
            if (_product.Descriptors == null || !_product.Descriptors.ContainsKey(cho))
            {
                _crawlingLevels.AddLast(viewState);

                MentzTicketingConfigurableOptionView cv = new MentzTicketingConfigurableOptionView(cho, availableChildProductOptions);
                // A choice filters the remaining products to those matching the chosen key and
                // value, then crawls to the next level on the main thread. Only the first chosen
                // option is used. _predefinedProductData is read when the event fires, not when
                // the handler is attached.
                cv.OnConfigurableOptionsFound += (object sender, List<MentzTicketingConfigurableOption> configurableOptions) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        GoTo(viewState.level + 1, 
                             MentzTicketingProductCrawler.CrawlConfigurableOptions(
                                 viewState.remainingChildProducts,
                                 configurableOptions[0].Key,
                                 configurableOptions[0].Value, 
                                 (_predefinedProductData != null) ?
                                  _predefinedProductData.ConfigurableOptions[configurableOptions[0].Key].DetailedValue : null),
                             impliedCustomOptions);
                    });
                };

                // With predefined data, the picker is preset from the predefined child product's
                // value for this key, and it is editable only if a value change is allowed. The
                // first found option is taken, so the predefined product is expected to offer this
                // key.
                if (_predefinedProductData != null)
                {
                    cv.IsEnabled = _predefinedProductData.ValueChangeAllowed;
                    List<MentzTicketingConfigurableOption> predefinedOptions = MentzTicketingProductCrawler.FindConfigurableOptions(new List<MentzTicketingChildProduct>() { _predefinedProductData.ChildProduct }, cho.Key);

                    // SVG only fix
                    if (_predefinedProductData.CustomOptions.Count == 0)
                        _predefinedProductData = null;

                    cv.SetSelectedConfigurableOption(predefinedOptions[0]);
                }

                // The label and picker share one new grid row, the label in the default column 0
                // and the picker in column 1. Both go into the state's related views, so a later
                // GoTo to this level or lower removes them.
                _optionsGridLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                View userFriendlyOptionLabel = cv.GetLabelView();
                userFriendlyOptionLabel.VerticalOptions = LayoutOptions.Center;
                userFriendlyOptionLabel.SetValue(Grid.RowProperty, _optionsGridLayout.RowDefinitions.Count - 1);
                viewState.relatedViews.Add(userFriendlyOptionLabel);
                _optionsGridLayout.Children.Add(userFriendlyOptionLabel);

                viewState.relatedViews.Add(cv);
                cv.VerticalOptions = LayoutOptions.Center;
                cv.SetValue(Grid.ColumnProperty, 1);
                cv.SetValue(Grid.RowProperty, _optionsGridLayout.RowDefinitions.Count - 1);
                _optionsGridLayout.Children.Add(cv);

                return;
            }

            // From here the option has a descriptor, and the state is recorded before its views
            // are built.
            _crawlingLevels.AddLast(viewState);

            IMentzTicketingDescriptor descriptor = _product.Descriptors[cho];
            string titleKey = "MentzTicketing_DescriptorTitle_" + descriptor.ConcernedConfigurableOption.Key;
            // A title row spanning both columns appears only when a localized text exists for this
            // option key.
            if (I18n.Has(titleKey))
            {
                _optionsGridLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                var l = new Label()
                {
                    Style = Application.Current.Resources["LabelSmallStyle"] as Style,
                    Margin = MentzThickness.Thickness(10, 10, 10, 3),
                    Text = I18n.Get(titleKey)
                };
                l.SetAutomationProperties("TicketingProductPage.View.ConfirmationLayout.Label.Title" + descriptor.ConcernedConfigurableOption.Key);
                l.SetValue(Grid.RowProperty, _optionsGridLayout.RowDefinitions.Count - 1);
                l.SetValue(Grid.ColumnSpanProperty, 2);
                viewState.relatedViews.Add(l);
                _optionsGridLayout.Children.Add(l);
            }

            // The two descriptor types each get their own view. For any other descriptor type, the
            // state is recorded but no view is added.
            if (descriptor is MentzTicketingDescriptor)
            {
                MentzTicketingDescriptorView dv = new MentzTicketingDescriptorView((MentzTicketingDescriptor)descriptor, availableChildProductOptions,_predefinedProductData);

                // impliedCustomOptions is null on the first level, as in the GoTo branches above.
                dv.OnConfigurableOptionFound += (object sender, MentzTicketingDescriptorView.MentzTicketingDescriptorEventArgs e) => {
                    // Transfer old custom options (as they will be retrieved in the GoTo method again)
                    if (impliedCustomOptions != null)
                    {
                        // The earlier implied options are merged into the descriptor's own, so the
                        // next level keeps all of them. Dictionary.Add throws if the descriptor
                        // has already set the same key.
                        foreach (KeyValuePair<MentzTicketingCustomOption, string> entry in impliedCustomOptions)
                        {
                            e.DescriptorCustomOptions.Add(entry.Key, entry.Value);
                        }
                    }

                    // Unlike the picker path, this crawls to the next level directly on the thread
                    // that raised the event, and it passes no predefined detailed value.
                    GoTo(viewState.level + 1,
                         MentzTicketingProductCrawler.CrawlConfigurableOptions(
                             viewState.remainingChildProducts,
                             e.ConfigurableOption.Key,
                             e.ConfigurableOption.Value),
                         e.DescriptorCustomOptions);
                };

                // Recorded as a related view so that going back removes it. Init runs after the
                // view is in the grid.
                viewState.relatedViews.Add(dv);
                _optionsGridLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                dv.SetValue(Grid.RowProperty, _optionsGridLayout.RowDefinitions.Count - 1);
                dv.SetValue(Grid.ColumnSpanProperty, 2);
                _optionsGridLayout.Children.Add(dv);
                dv.Init();
            }
            else if (descriptor is MentzTicketingTariffZonesDescriptor)
            {
                // Same wiring as the general descriptor view, here for tariff zone descriptors.
                MentzTicketingTariffZoneDescriptorView dv = new MentzTicketingTariffZoneDescriptorView((MentzTicketingTariffZonesDescriptor)descriptor, availableChildProductOptions, _predefinedProductData);
                dv.OnConfigurableOptionFound += (object sender, MentzTicketingTariffZoneDescriptorView.MentzTicketingDescriptorEventArgs e) =>
                {
                    // Transfer old custom options (as they will be retrieved in the GoTo method again)
                    if (impliedCustomOptions != null)
                    {
                        foreach (KeyValuePair<MentzTicketingCustomOption, string> entry in impliedCustomOptions)
                        {
                            e.DescriptorCustomOptions.Add(entry.Key, entry.Value);
                        }
                    }

                    GoTo(viewState.level + 1,
                         MentzTicketingProductCrawler.CrawlConfigurableOptions(
                             viewState.remainingChildProducts,
                             e.ConfigurableOption.Key,
                             e.ConfigurableOption.Value), 
                         e.DescriptorCustomOptions);
                };
                viewState.relatedViews.Add(dv);
                _optionsGridLayout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                dv.SetValue(Grid.RowProperty, _optionsGridLayout.RowDefinitions.Count - 1);
                dv.SetValue(Grid.ColumnSpanProperty, 2);
                _optionsGridLayout.Children.Add(dv);
                dv.Init();
            }
        }

        /// <summary>
        /// Builds the custom option views through the base view, then shows the price at once if
        /// the current item is already purchasable. GoTo queues this call after setting the current
        /// item.
        /// </summary>
        protected override void InitCustomOptions(MentzTicketingChildProduct virtualProduct, Dictionary<MentzTicketingCustomOption, string> impliedCustomOptions)
        {
            base.InitCustomOptions(virtualProduct, impliedCustomOptions);

            if (_currentShoppingCartItem.IsReadyToPurchase())
            {
                UpdatePriceText();
            }
        }

        /// <summary>
        /// Handles only stop zone responses, and other request types are ignored. When the item has
        /// a relationId option, the zone comes from relation keys that carry an ID. Otherwise it
        /// comes from the key whose net matches the product's provider.
        /// </summary>
        public override void OnResponseReceived(HttpRequest request)
        {
            StopZoneRequest stopZoneInfoRequest = request as StopZoneRequest;

            if (stopZoneInfoRequest != null){
                Odv stopRequestODV = stopZoneInfoRequest.Odv;
                if (_currentShoppingCartItem.HasCustomOption("relationId"))
                {
                    // Only keys with an ID count, and the tariff area check below sees only these
                    // keys.
                    List<RelationKey> relKeysWithId = stopRequestODV.AdditionalStopInfo.RelationKeys.Where(relKey => relKey.ID != null).ToList();


                    //Check if multiple tariffAreas exist
                    Boolean multipleRelationIds = CheckForMultipleTariffAreas(relKeysWithId);

                    // Proceeds only when at least one ID key exists and all lie in a single tariff
                    // area. Otherwise, the relation view is cleared on the main thread, and an
                    // error is raised if that view exists.
                    if (relKeysWithId != null && relKeysWithId.Count > 0 && !multipleRelationIds)
                    {
                        // Without a relation id view, nothing happens for a valid key.
                        if (_relationIdCustomOptionView != null)
                        {
                            // Hack to get the correct product from a list of products for a multiselect metatype -> to resolve the correct price
                            MentzTicketingShoppingCartItem pendingShoppingCart = null;
                            // Without candidates the current item stays, and with a single one it
                            // is taken as is. Otherwise the candidate whose "preisstufe" detailed
                            // value equals the first key's price level is taken. First throws if a
                            // candidate has no "preisstufe" option.
                            if (_pendingShoppingCartItems == null)
                                pendingShoppingCart = _currentShoppingCartItem;
                            else if (_pendingShoppingCartItems.Count == 1)
                                pendingShoppingCart = _pendingShoppingCartItems[0];
                            else
                            {
                                // Example: a first-key price level of "3", with candidates whose
                                // preisstufe values are "2" and "3", picks the second. A null
                                // price level matches no candidate and leads to the error below.
                                foreach (MentzTicketingShoppingCartItem mtsi in _pendingShoppingCartItems)
                                {
                                    if (relKeysWithId[0].PriceLevel != null)
                                    {
                                        if (relKeysWithId[0].PriceLevel.Equals(mtsi.ChildProduct.ConfigurableOptions.First(s => s.Key.Equals("preisstufe", StringComparison.OrdinalIgnoreCase)).Value.DetailedValue))
                                        {
                                            pendingShoppingCart = mtsi;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (pendingShoppingCart == null)
                            {
                                // Raised when no candidate matched the price level. The current
                                // item is left unchanged.
                                this.InvokeError(new MentzTicketingError(MentzTicketingError.ErrorTypes.AllStopInfosRequired)
                                {
                                    MessageOverride = I18n.Get("MentzTicketing_Hint_NoRelationIdFound")
                                });
                            }
                            else
                            {
                                // Only the child product is swapped, so the custom options already
                                // on the current item stay. The view, credit info and price are
                                // then refreshed on the main thread.
                                _currentShoppingCartItem.ChildProduct = pendingShoppingCart.ChildProduct;

                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    _relationIdCustomOptionView.SetPredefinedValue(relKeysWithId);
                                    InitCreditInfoToViewState();
                                    UpdatePriceText();
                                });
                            }
                        }
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (_relationIdCustomOptionView != null)
                            {
                                // The cast selects the string overload for the null value, since
                                // another overload takes the key list.
                                _relationIdCustomOptionView.SetPredefinedValue((string)null);
                            }
                            UpdatePriceText();
                        });

                        if (_relationIdCustomOptionView != null)
                        {
                            InvokeError(new MentzTicketingError(MentzTicketingError.ErrorTypes.AllStopInfosRequired) { MessageOverride = I18n.Get("MentzTicketing_Hint_NoRelationIdFound") });
                        }
                    }
                }
                else if (stopRequestODV.AdditionalStopInfo.RelationKeys.Count > 0)
                {
                    // Holds the last key whose net matches the product's provider, compared
                    // ignoring case. Keys with no net are skipped.
                    RelationKey ownRelationKey = null;
                    String globalNet = null;

                    foreach (var curRelKey in stopRequestODV.AdditionalStopInfo.RelationKeys)
                    {
                        globalNet = curRelKey.Net;

                        if (globalNet != null)
                        {
                            // 'mvg' is used as net id ... but naming is not unique
                            if (globalNet.Equals("mvg", StringComparison.OrdinalIgnoreCase))
                            {
                                // replace value, so no extra if condition is required below
                                globalNet = "westf";
                            }

                            // Example: a key with net "MVG" becomes "westf" and matches a provider
                            // "westf". A later matching key overwrites an earlier one.
                            if (globalNet.Equals(_currentShoppingCartItem.ChildProduct.ParentProduct.Provider, StringComparison.OrdinalIgnoreCase))
                            {
                                ownRelationKey = curRelKey;
                            }
                        }
                    }

                    // Unlike the relationId path, this checks all keys, with or without an ID.
                    Boolean multipleRelationIds = CheckForMultipleTariffAreas(stopRequestODV.AdditionalStopInfo.RelationKeys);

                    if (ownRelationKey != null && !multipleRelationIds)
                    {
                        // Zone fields are set only on items that already carry them, and both take
                        // the key's ZoneFrom value.
                        if (_currentShoppingCartItem.CustomOptions.ContainsKey("originZoneId"))
                        {
                            _currentShoppingCartItem.AddCustomOption("originZoneId", ownRelationKey.ZoneFrom);
                        }

                        if (_currentShoppingCartItem.CustomOptions.ContainsKey("originZoneName"))
                        {
                            _currentShoppingCartItem.AddCustomOption("originZoneName", ownRelationKey.ZoneFrom);
                        }
                    }
                    else
                    {
                        InvokeError(new MentzTicketingError(MentzTicketingError.ErrorTypes.AllStopInfosRequired) { MessageOverride = I18n.Get("MentzTicketing_Hint_NoZonesAtStop") });
                    }

                    // Runs whether or not a zone was found, so the purchase state follows the new
                    // options or the error.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        TryToAllowPurchase();
                    });
                }

            }
        }

        /// <summary>
        /// Reports true when any single relation key has zones whose first two characters differ.
        /// Example: zones "4711" and "4722" share "47" and give false, while "4711" and "5011" give
        /// true. Keys are checked separately, so one key in "47" and another in "50" still give
        /// false. A null list gives false. A null zone list or a zone shorter than two characters
        /// throws inside the try; the warning is logged and the flag found so far is returned.
        /// </summary>
        private Boolean CheckForMultipleTariffAreas(List<RelationKey> relKeys)
        {
            Boolean multipleTariffAreas = false;

            try
            {
                if (relKeys != null)
                {
                    foreach (var curKey in relKeys)
                    {
                        if (multipleTariffAreas)
                            break;

                        String tariffArea = null;

                        foreach (string zone in curKey.Zones)
                        {
                            if (tariffArea == null)
                            {
                                tariffArea = zone.Substring(0, 2);
                            }
                            else if (!(tariffArea.Equals(zone.Substring(0, 2))))
                            {
                                multipleTariffAreas = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MentzLogger.w("Problem during multiple tariff zone check", e);
            }

            return multipleTariffAreas;
        }

        /// <summary>
        /// Derives dependent custom options from a changed one. For subscription tickets, validFrom
        /// sets the validity end; relationId and originProductInstance fill the origin zone id and
        /// name.
        /// </summary>
        protected override void HandleCustomOptionValueChanged(string customOptionName, string value)
        {
            if("validFrom".Equals(customOptionName, StringComparison.OrdinalIgnoreCase))
            {
                if (_currentShoppingCartItem.ChildProduct.ParentProduct.IsSubscriptionTicket)
                {
                    DateTime referenceUTC;
                    // A value of "-1" means now, built from NowTimeStamp() scaled from
                    // milliseconds to ticks. Any other value is parsed in the ticketing system
                    // format and adjusted to UTC.
                    if ("-1".Equals(value))
                    {
                         referenceUTC = new DateTime(MentzTicketingManager.NowTimeStamp() * TimeSpan.TicksPerMillisecond);
                    }
                    else
                    {
                         referenceUTC = DateTime.ParseExact(value, MentzTicketingManager.GetTicketingSystemDateTimeFormat(), null, System.Globalization.DateTimeStyles.AdjustToUniversal);
                    }
                         
                    // The UTC reference is moved into the configured system time zone, so the
                    // month end is taken there.
                    DateTime referenceDateTime = TimeZoneInfo.ConvertTimeFromUtc(referenceUTC , AppConfig.Instance.MentzTicketingConfig.MentzTicketing_SystemTimeZone);

                    // validUntil becomes the last day of the reference month at 23:59:59 system
                    // time, converted back to UTC and formatted. Example: a reference day of 10 in
                    // a 30-day month gives day 30 at 23:59:59 local time.
                    _currentShoppingCartItem.AddCustomOption("validUntil", TimeZoneInfo.ConvertTimeToUtc(DateTimeExtension.SetTimeOfDay(referenceDateTime.GetLastDayOfMonth(), 23, 59, 59), AppConfig.Instance.MentzTicketingConfig.MentzTicketing_SystemTimeZone).ToString(MentzTicketingManager.GetTicketingSystemDateTimeFormat()));

                    // From day 16 onward, both validFrom and validUntil are set to null, replacing
                    // the value just written. Example: day 10 keeps the month end, while day 20
                    // clears both.
                    if (referenceDateTime.Date.Day > 15 && referenceDateTime.Date.Day < 32)
                    {
                        _currentShoppingCartItem.AddCustomOption("validFrom", null);
                        _currentShoppingCartItem.AddCustomOption("validUntil", null);
                    }
                }
            }
            else if ("relationId".Equals(customOptionName, StringComparison.OrdinalIgnoreCase))
            {
                // Origin zone fields are changed only if the item already has them. A matching
                // predefined custom option wins. Otherwise, both id and name take the selected
                // relation's ZoneFrom, and a null value sets them to null.
                if (_currentShoppingCartItem.CustomOptions.ContainsKey("originZoneId"))
                {
                    var key = (_predefinedProductData != null) ? 
                        _predefinedProductData.CustomOptions.Keys.FirstOrDefault(co => co.Name.Equals("originZoneId", StringComparison.OrdinalIgnoreCase)) : 
                        null;
                    if (key != null)
                        _currentShoppingCartItem.AddCustomOption("originZoneId", _predefinedProductData.CustomOptions[key]);
                    else if(_relationIdCustomOptionView != null)
                        _currentShoppingCartItem.AddCustomOption("originZoneId", value == null ? null : _relationIdCustomOptionView.SelectedValue.ZoneFrom);
                }

                if (_currentShoppingCartItem.CustomOptions.ContainsKey("originZoneName"))
                {
                    var key = (_predefinedProductData != null) ?
                        _predefinedProductData.CustomOptions.Keys.FirstOrDefault(co => co.Name.Equals("originZoneName", StringComparison.OrdinalIgnoreCase)) :
                        null;
                    if (key != null)
                        _currentShoppingCartItem.AddCustomOption("originZoneName", _predefinedProductData.CustomOptions[key]);
                    else if (_relationIdCustomOptionView != null)
                        _currentShoppingCartItem.AddCustomOption("originZoneName", value == null ? null : _relationIdCustomOptionView.SelectedValue.ZoneFrom);
                }
            }
            else if ("originProductInstance".Equals(customOptionName, StringComparison.OrdinalIgnoreCase))
            {
                // Same rule as for relationId, but the selection comes from the origin product
                // instance view, read as a relation id view. A missing selection gives null
                // through the ?. operator.
                if (_currentShoppingCartItem.CustomOptions.ContainsKey("originZoneId"))
                {
                    var key = (_predefinedProductData != null) ?
                        _predefinedProductData.CustomOptions.Keys.FirstOrDefault(co => co.Name.Equals("originZoneId", StringComparison.OrdinalIgnoreCase)) :
                        null;
                    if (key != null)
                        _currentShoppingCartItem.AddCustomOption("originZoneId", _predefinedProductData.CustomOptions[key]);
                    else if (_originProductInstanceCustomOptionView != null)
                        _currentShoppingCartItem.AddCustomOption("originZoneId", value == null ? null : ((MentzTicketingRelationIdCustomOptionView)_originProductInstanceCustomOptionView).SelectedValue?.ZoneFrom);
                }

                if (_currentShoppingCartItem.CustomOptions.ContainsKey("originZoneName"))
                {
                    var key = (_predefinedProductData != null) ?
                        _predefinedProductData.CustomOptions.Keys.FirstOrDefault(co => co.Name.Equals("originZoneName", StringComparison.OrdinalIgnoreCase)) :
                        null;
                    if (key != null)
                        _currentShoppingCartItem.AddCustomOption("originZoneName", _predefinedProductData.CustomOptions[key]);
                    else if (_originProductInstanceCustomOptionView != null)
                        _currentShoppingCartItem.AddCustomOption("originZoneName", value == null ? null : ((MentzTicketingRelationIdCustomOptionView)_originProductInstanceCustomOptionView).SelectedValue?.ZoneFrom);
                }
            }
        }

        //HTTPSupport -> Fix for multiselection of productvariants
        public override void SetRelationKey(RelationKey relKey)
        {
            // Hack to get the correct product from a list of products for a multiselect metatype -> to resolve the correct price
            MentzTicketingShoppingCartItem pendingShoppingCart = null;
            // Chooses the variant from the relation key's price level in the same way as
            // OnResponseReceived; without candidates from GoTo the current item stays.
            if (_pendingShoppingCartItems == null)
                pendingShoppingCart = _currentShoppingCartItem;
            else if (_pendingShoppingCartItems.Count == 1)
                pendingShoppingCart = _pendingShoppingCartItems[0];
            else
            {
                // Example: a price level of "2", with candidates "1" and "2", picks the second.
                // With no match, or a null price level, the error below is raised.
                foreach (MentzTicketingShoppingCartItem mtsi in _pendingShoppingCartItems)
                {
                    if (relKey.PriceLevel != null)
                    {
                        if (relKey.PriceLevel.Equals(mtsi.ChildProduct.ConfigurableOptions.First(s => s.Key.Equals("preisstufe", StringComparison.OrdinalIgnoreCase)).Value.DetailedValue))
                        {
                            pendingShoppingCart = mtsi;
                            break;
                        }
                    }
                }
            }

            if (pendingShoppingCart == null)
            {
                this.InvokeError(new MentzTicketingError(MentzTicketingError.ErrorTypes.AllStopInfosRequired)
                {
                    MessageOverride = I18n.Get("MentzTicketing_Hint_NoRelationIdFound")
                });
            }
            else
            {
                // Only the child product changes. Credit info and price are then refreshed on the
                // main thread to match the chosen variant.
                _currentShoppingCartItem.ChildProduct = pendingShoppingCart.ChildProduct;
            

                Device.BeginInvokeOnMainThread(() =>
                {
                    InitCreditInfoToViewState();
                    UpdatePriceText();
                });
            }

            // The base view receives the key in both branches, including after an error.
            base.SetRelationKey(relKey);
        }
    }
}
