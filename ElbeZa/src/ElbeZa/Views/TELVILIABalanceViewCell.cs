/*
 * Draws the account's remaining ticket credits as a list of tappable rows grouped under three
 * headings. Init rebuilds the shared _rootGrid from scratch: it sorts the current-balance ticket's
 * UserCredit entries into three lists by key ending. For each list it adds a hidden header row and
 * calls AddSection, which appends one row per displayable entry. The header is shown only if its
 * section got at least one row. When no section got any row, a centred "no balance" message is
 * added instead.
 */
using System;
using System.Collections.Generic;
using Com.Evletro.Common.Efa.MentzTicketing.Data;
using Com.Evletro.Common.Efa.MentzTicketing.Views;
using Com.Evletro.Common.Extensions;
using Xamarin.Forms;

namespace ElbeZa.Views
{
    public class TELVILIABalanceViewCell : MentzTicketingBalanceViewCell
    {
        protected override void Init()
        {
            // Clearing children, columns and rows first means each Init run starts from an empty
            // grid, so rows from an earlier binding context do not accumulate.
            _rootGrid.Children.Clear();
            _rootGrid.ColumnDefinitions.Clear();
            _rootGrid.RowDefinitions.Clear();

            var orderViewModel = BindingContext as Com.Evletro.Common.Efa.MentzTicketing.ViewModels.MentzTicketingOrderViewModel;
            // Only a current-balance ticket is drawn; for any other ticket the grid stays empty
            // after the clear above.
            if (orderViewModel.Ticket is MentzTicketingCurrentBalance == false)
                return;

            bool tarifSprinter = false;
            bool tarifAbo = false;
            bool tarifWestfalen = false;
            MentzTicketingCurrentBalance ticket = orderViewModel.Ticket as MentzTicketingCurrentBalance;
            List<KeyValuePair<string, int>> balanceAbo = new List<KeyValuePair<string, int>>();
            List<KeyValuePair<string, int>> balanceTarif = new List<KeyValuePair<string, int>>();
            List<KeyValuePair<string, int>> balanceWestfalen = new List<KeyValuePair<string, int>>();

            // Sortierung der Menge
            foreach (KeyValuePair<string, int> pair in ticket.UserCredit)
            {
                // The "_wf_4" test must come before the "_4" test, because such keys also end with
                // "_4" and would otherwise land in the four-ticket list. Matching is
                // case-insensitive, and keys with none of the three endings are dropped.
                if (pair.Key.ToLower().EndsWith("_wf_4"))
                    balanceWestfalen.Add(pair);
                else if (pair.Key.ToLower().EndsWith("_4"))
                    balanceAbo.Add(pair);
                else if (pair.Key.ToLower().EndsWith("_10"))
                    balanceTarif.Add(pair);
            }
            // Hinzufügen der Abo-Überschrift
            _rootGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = Xamarin.Forms.GridLength.Auto
            });
            // Each header sits hidden in its own Auto row added before its section's rows, so it
            // always appears directly above the entries AddSection appends next.
            var aboLabel = new Xamarin.Forms.Label
            {
                Style = Xamarin.Forms.Application.Current.Resources["LabelLargeStyle"] as Xamarin.Forms.Style,
                Text = "TELVILIA 4erTickets:",
                Margin = Com.Evletro.Common.Views.MentzThickness.Thickness(12, 0, 0, 0),
                IsVisible = false,
            };
            _rootGrid.Children.Add(aboLabel, 0,
                _rootGrid.RowDefinitions.Count - 1);
            // Erzeugung
            tarifAbo = AddSection(balanceAbo);
            aboLabel.IsVisible = tarifAbo;
            _rootGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = Xamarin.Forms.GridLength.Auto
            });
            var tarifLabel = new Xamarin.Forms.Label
            {
                Style = Xamarin.Forms.Application.Current.Resources["LabelLargeStyle"] as Xamarin.Forms.Style,
                Text = "TELVILIA 10erTickets:",
                Margin = Com.Evletro.Common.Views.MentzThickness.Thickness(12, 0, 0, 0),
                IsVisible = false,
            };
            _rootGrid.Children.Add(tarifLabel, 0,
                _rootGrid.RowDefinitions.Count - 1);
            // Erzeugung
            tarifSprinter = AddSection(balanceTarif);
            tarifLabel.IsVisible = tarifSprinter;
            _rootGrid.RowDefinitions.Add(new RowDefinition
            {
                Height = Xamarin.Forms.GridLength.Auto
            });
            var weftarifLabel = new Xamarin.Forms.Label
            {
                Style = Xamarin.Forms.Application.Current.Resources["LabelLargeStyle"] as Xamarin.Forms.Style,
                Text = "Westfalentarif 4erTickets:",
                Margin = Com.Evletro.Common.Views.MentzThickness.Thickness(12, 0, 0, 0),
                IsVisible = false,
            };
            _rootGrid.Children.Add(weftarifLabel, 0,
                _rootGrid.RowDefinitions.Count - 1);
            // Erzeugung
            tarifWestfalen = AddSection(balanceWestfalen);
            weftarifLabel.IsVisible = tarifWestfalen;

            // Wenn kein Ticketgruppe hinzugefügt wird, wird der "Keine Tickets vorhanden" Text hinugefügt
            if (tarifAbo == false && tarifSprinter == false && tarifWestfalen == false)
            {
                var noTicketLabel = new Xamarin.Forms.Label
                {
                    Style = Xamarin.Forms.Application.Current.Resources["LabelMediumStyle"] as Xamarin.Forms.Style,
                    Text = Com.Evletro.Common.I18n.I18n.Get("MentzTicketing_NoBalance"),
                    HorizontalOptions = Xamarin.Forms.LayoutOptions.Center,
                    HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
                    Margin = Com.Evletro.Common.Views.MentzThickness.Thickness(12, 5, 12, 0)
                };
                noTicketLabel.SetAutomationProperties("ViewCell.MentzTicketingBalanceViewCell.Label.NoBalance");

                // With no section rows added, the last row is the Westfalen header row, so the
                // message shares that row with the hidden header.
                _rootGrid.Children.Add(noTicketLabel, 0,
                _rootGrid.RowDefinitions.Count - 1);
            }
        }

        /// <summary>
        /// Appends one Auto row per entry that has a positive count and a translation, and returns
        /// true if at least one row was added. Example: the entry ("Xy_10", 3) first tries
        /// "MentzTicketing_Label_xy_10_plural", then falls back to "MentzTicketing_Label_xy_10",
        /// and replaces "{$}" in the text with "3". With a count of 1 the plural key is never
        /// tried.
        /// </summary>
        private bool AddSection(List<KeyValuePair<string, int>> balanceList)
        {
            bool result = false;
            foreach (KeyValuePair<string, int> pair in balanceList)
            {
                // Zero or negative counts produce no row.
                if (pair.Value > 0)
                {
                    var translationKey = "MentzTicketing_Label_" + pair.Key.ToLower();
                    if (pair.Value > 1 && Com.Evletro.Common.I18n.I18n.Has(translationKey + "_plural"))
                    {
                        translationKey += "_plural";
                    }
                    // An entry without a translation is skipped, so a section can stay empty, with
                    // its header hidden, even when its list holds positive credits.
                    if (Com.Evletro.Common.I18n.I18n.Has(translationKey))
                    {
                        // Copying the key into a local gives each tap handler its own entry's key.
                        // The key keeps its original case, unlike the lowercased lookup key.
                        string balanceKey = pair.Key;
                        _rootGrid.RowDefinitions.Add(new RowDefinition
                        {
                            Height = Xamarin.Forms.GridLength.Auto
                        });
                        var label = Com.Evletro.Common.I18n.I18n.Get(translationKey);
                        label = label.Replace("{$}", Convert.ToString(pair.Value));
                        var balanceLabel = new Xamarin.Forms.Label
                        {
                            Style = Xamarin.Forms.Application.Current.Resources["LabelMediumStyle"] as Xamarin.Forms.Style,
                            Text = label,
                            HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand
                        };
                        var wrappedLabel = new Com.Evletro.Common.Efa.Views.ClickableLabel(balanceLabel)
                        {
                            HorizontalOptions = Xamarin.Forms.LayoutOptions.FillAndExpand,
                            Margin = Com.Evletro.Common.Views.MentzThickness.Thickness(12, 6, 0, 6),
                            IsEnabled = true
                        };
                        var tapRecognizer = new Xamarin.Forms.TapGestureRecognizer();
                        // The view model is read from BindingContext when the tap happens, not
                        // when the row is built.
                        tapRecognizer.Tapped += (sender, e) => { (BindingContext as Com.Evletro.Common.Efa.MentzTicketing.ViewModels.MentzTicketingOrderViewModel).BalanceClickCommand.Execute(balanceKey); };

                        wrappedLabel.GestureRecognizers.Add(tapRecognizer);
                        // The automation id goes on the inner label and uses the raw credit key,
                        // so each row can be found by its key.
                        balanceLabel.SetAutomationProperties("ViewCell.MentzTicketingBalanceViewCell.Label." + pair.Key);
                        _rootGrid.Children.Add(wrappedLabel, 0,
                            _rootGrid.RowDefinitions.Count - 1);
                        result = true;
                    }
                }
            }
            return result;
        }
    }
}
