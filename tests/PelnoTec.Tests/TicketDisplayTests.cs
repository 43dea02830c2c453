/*
 * Checks the views that the ticketing customizer builds for showing tickets: the purchased-ticket
 * detail page, the balance cell and the relation-key selection view. The constructor loads a small
 * I18n table, so label texts are predictable. Entries with "{$}" are templates that the credit
 * count fills in, and the results use the "_plural" key for a count of 3 and the plain key for 1.
 * BoundCell binds a cell to an order view model whose command records the tapped credit keys.
 * VisibleTexts unwraps clickable labels and reads only the visible texts.
 */
using System.Collections.Generic;
using System.Linq;
using Com.Evletro.Common.Efa.Basic;
using Com.Evletro.Common.Efa.MentzTicketing.Data;
using Com.Evletro.Common.Efa.MentzTicketing.ViewModels;
using Com.Evletro.Common.Efa.MentzTicketing.Views;
using Com.Evletro.Common.Efa.Views;
using Com.Evletro.Common.Ticketing;
using Com.Evletro.Common.Util;
using Xamarin.Forms;
using Xunit;

namespace PelnoTec.Tests
{
    [Collection("App")]
    public class TicketDisplayTests
    {
        /// <summary>
        /// The customizer is read from AppConfig on every access, so it is whatever app startup
        /// installed.
        /// </summary>
        private static TicketingCustomizer Customizer => AppConfig.Instance.Ticketing_Customizer;

        public TicketDisplayTests(AppFixture app)
        {
            // xUnit creates a new instance for each test, so this table is reloaded before every
            // test.
            Com.Evletro.Common.I18n.I18n.Load(new Dictionary<string, string>
            {
                { "MentzTicketing_Label_abo_4", "{$} ride" },
                { "MentzTicketing_Label_abo_4_plural", "{$} rides" },
                { "MentzTicketing_Label_sprinter_10", "{$} sprinter rides" },
                { "MentzTicketing_Label_west_wf_4", "{$} Westfalen rides" },
                { "MentzTicketing_Label_zero_4", "{$} zero" },
                { "MentzTicketing_NoBalance", "No tickets" },
                { "MentzTicketing_TrafficNetwork", "whole network" }
            });
        }

        [Fact]
        public void DetailPageShowsTheTicketsLabelsInTheRegionsOrder()
        {
            var page = Customizer.CreateMentzTicketingDetailPage();
            // Only four fields are set, so five of the nine labels have nothing to show and stay
            // hidden.
            page.BindingContext = new MentzTicketingPurchasedTicket { ProductName = "Einzelticket", TicketHolder = "Ada", ValidFrom = "06.03.2024 10:00", RelationId = "12" };

            // The page content is expected to be a StackLayout whose children are all Labels; the
            // cast fails otherwise.
            List<Label> labels = ((StackLayout)page.Content).Children.Cast<Label>().ToList();
            Assert.Equal(9, labels.Count);
            Assert.Equal("Einzelticket", labels[0].Text);
            Assert.Equal(FontAttributes.Bold, labels[0].FontAttributes);
            Assert.Equal("Ada", labels[8].Text);
            Assert.Equal(new[] { "Einzelticket", "06.03.2024 10:00", "12", "Ada" }, labels.Where(l => l.IsVisible).Select(l => l.Text));
        }

        private static (ViewCell cell, List<string> tapped) BoundCell(object ticket)
        {
            var tapped = new List<string>();
            ViewCell cell = Customizer.CreateMentzTicketingBalanceViewCell();
            // Command<string>(tapped.Add) records every parameter the cell sends when a credit is
            // tapped.
            cell.BindingContext = new MentzTicketingOrderViewModel { Ticket = ticket, BalanceClickCommand = new Command<string>(tapped.Add) };
            return (cell, tapped);
        }

        private static Grid Grid(ViewCell cell) => (Grid)cell.View;

        private static List<string> VisibleTexts(ViewCell cell)
        {
            // A ClickableLabel wraps a Label, so both kinds are reduced to their Label before
            // hidden ones are filtered out.
            return Grid(cell).Children.Select(v => v is ClickableLabel c ? c.Label : (Label)v).Where(l => l.IsVisible).Select(l => l.Text).ToList();
        }

        [Fact]
        public void BalanceCellListsCreditsUnderTheirHeadingsAndTapsExecuteTheCommand()
        {
            var balance = new MentzTicketingCurrentBalance { UserCredit = new Dictionary<string, int> { { "west_wf_4", 1 }, { "abo_4", 3 }, { "sprinter_10", 1 } } };
            var (cell, tapped) = BoundCell(balance);

            // The headings do not follow dictionary insertion order: west_wf_4 was inserted first
            // but is listed last. Each count appears under its own heading.
            Assert.Equal(new[] { "TELVILIA 4erTickets:", "3 rides", "TELVILIA 10erTickets:", "1 sprinter rides", "Westfalentarif 4erTickets:", "1 Westfalen rides" }, VisibleTexts(cell));
            var westfalenRow = Grid(cell).Children.OfType<ClickableLabel>().Last();
            ((TapGestureRecognizer)westfalenRow.GestureRecognizers[0]).SendTapped(westfalenRow);
            Assert.Equal(new[] { "west_wf_4" }, tapped);
        }

        [Fact]
        public void BalanceCellLeavesOutEmptyAndUntranslatedCredits()
        {
            var balance = new MentzTicketingCurrentBalance { UserCredit = new Dictionary<string, int> { { "abo_4", 1 }, { "zero_4", 0 }, { "other_10", 2 } } };
            // The credit with count 0 and the "other_10" key, which has no translation entry, are
            // both left out.
            Assert.Equal(new[] { "TELVILIA 4erTickets:", "1 ride" }, VisibleTexts(BoundCell(balance).cell));

            balance.UserCredit.Remove("abo_4");
            // When no credit remains to show, the cell falls back to the single NoBalance text.
            Assert.Equal(new[] { "No tickets" }, VisibleTexts(BoundCell(balance).cell));
            // Binding a plain Ticket instead of a balance leaves the grid with no children at all.
            Assert.Empty(Grid(BoundCell(new Ticket()).cell).Children);
        }

        [Fact]
        public void RelationKeysAreLabelledByPriceLevel()
        {
            // Each key covers a different case: name or ID, with or without a price level, with or
            // without Net, and an empty name.
            var keys = new List<RelationKey>
            {
                new RelationKey { ID = "1", Name = "North", PriceLevel = "A1" },
                new RelationKey { ID = "2", PriceLevel = "A2" },
                new RelationKey { ID = "3", Name = "South", PriceLevel = "B" },
                new RelationKey { ID = "4", PriceLevel = "D", Net = "westf" },
                new RelationKey { ID = "5", PriceLevel = "D" },
                new RelationKey { ID = "6", Name = "Centre" },
                new RelationKey { ID = "7", Name = "" }
            };

            var view = Customizer.CreateTicketRelationIDSelectionView(keys, keys[0]);

            // Keys with a price level read "Preisstufe X, " followed by the name, or the ID when
            // there is no name. Key 4 has a Net and shows the network text instead. Key 5 has
            // neither name nor Net and gets an empty text. Keys without a price level show the
            // name, or the ID when the name is empty, as key 7 shows.
            Assert.Equal(new[] { "Preisstufe A1, North", "Preisstufe A2, 2", "Preisstufe B, South", "Preisstufe D, whole network", "", "Centre", "7" },
                ((StackLayout)view.Content).Children.Cast<Label>().Select(l => l.Text));
        }
    }
}
