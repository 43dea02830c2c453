/*
 * Checks how the disruption page turns a list of notes into one card per concerned line, and how
 * the configured comparer orders those cards. Cards builds a page controller from its template
 * type, hands it the notes and reads back its card list. The Line and Note helpers build the input
 * for each test. One test adds a mode value to the shared config blacklist and removes it again in
 * a finally block, so later tests see the config unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Evletro.Common.Efa.Basic;
using Com.Evletro.Common.Page;
using Com.Evletro.Common.Util;
using Com.Evletro.Companion.Controller.Page;
using Com.Evletro.Companion.Util;
using Com.Evletro.Companion.ViewModels.Disruption;
using Xunit;

namespace PelnoTec.Tests
{
    /// <summary>
    /// Tests in the "App" collection share one AppFixture, and xUnit does not run them in parallel
    /// with each other. That matters here because they change singletons such as
    /// AppConfig.Instance.
    /// </summary>
    [Collection("App")]
    public class DisruptionTests
    {
        public DisruptionTests(AppFixture app)
        {
        }

        /// <summary>
        /// MotType and MotCode both get the mode value, and Id joins number and mode, so
        /// Line("S10", 0) has the Id "S10:0".
        /// </summary>
        private static Line Line(string number, int motType)
        {
            return new Line { Number = number, MotType = motType, MotCode = motType, Branch = number, Id = number + ":" + motType, Net = "net" };
        }

        private static Note Note(params Line[] lines)
        {
            return new Note { ConcernedLines = lines.ToList() };
        }

        private static List<DisruptionLineViewModel> Cards(List<Note> notes)
        {
            // The controller is created from the type its template names, with a null listener,
            // and is cast to DisruptionPageController, so that type must be assignable to it.
            var controller = (DisruptionPageController)Activator.CreateInstance(DisruptionPageController.TEMPLATE_TYPE, (PageControllerListener)null);
            controller.SetNotes(notes);
            return controller.DisruptionLines;
        }

        [Fact]
        public void NotesAreGroupedByLineAndOrderedByModeGroup()
        {
            Note bus = Note(Line("232", 5)), sBahn = Note(Line("S10", 0), Line("S1", 0)), tram = Note(Line("9", 8)), ferry = Note(Line("F1", 15));
            Note general = Note(), banner = new Note { Type = "bannerInfo" };

            // The bus note is passed twice, yet card "232" lists it once. The S-line note concerns
            // two lines, so it ends up on both the S1 and S10 cards. Banner and general notes come
            // first, under resource-key names, and the rest follow in mode-group order.
            List<DisruptionLineViewModel> cards = Cards(new List<Note> { bus, sBahn, tram, ferry, general, banner, bus });

            Assert.Equal(new[] { "Disruption_Banner_Name", "Disruption_General_Name", "F1", "S1", "S10", "232", "9" }, cards.Select(c => c.Line.Number));
            Assert.Equal(new[] { banner }, cards[0].Notes);
            Assert.Equal(new[] { general }, cards[1].Notes);
            Assert.Equal(new[] { bus }, cards[5].Notes);
            Assert.Equal(new[] { sBahn }, cards[3].Notes);
        }

        [Fact]
        public void BlacklistedModesEmptyBannerAndMissingNotesGiveNoCards()
        {
            // With mode 8 blacklisted, the card for line "9" is dropped and only the mode 5 line
            // remains.
            AppConfig.Instance.DisruptionMotBlackList.Add(8);
            try
            {
                Assert.Equal(new[] { "232" }, Cards(new List<Note> { Note(Line("9", 8)), Note(Line("232", 5)) }).Select(c => c.Line.Number));
            }
            finally
            {
                AppConfig.Instance.DisruptionMotBlackList.Remove(8);
            }
            // A null note list gives an empty card list rather than an exception.
            Assert.Empty(Cards(null));
        }

        [Fact]
        public void ComparerOrdersByModeGroupThenLineNumber()
        {
            // Eleven lines all numbered "L" differ only in mode, so their order comes from the
            // mode grouping alone. The two S lines then test the tie-break on line number.
            var lines = new[] { 107, 19, 4, 2, 1, 18, 16, -99, 5, 0, 14 }.Select(mot => new DisruptionLineViewModel(Line("L", mot), null))
                .Append(new DisruptionLineViewModel(Line("S2", 13), null)).Append(new DisruptionLineViewModel(Line("S10", 0), null));

            List<DisruptionLineViewModel> sorted = lines.OrderBy(l => l, ((CompanionAppConfig)AppConfig.Instance).Disruptions_LineComparer).ToList();

            // The expected order shows that grouping does not follow the numeric value: 16 and 14
            // come before 18, and 0 and 13 sit together before 1.
            Assert.Equal(new[] { -99, 16, 14, 18, 0, 13, 0, 1, 2, 4, 19, 5, 107 }, sorted.Select(l => l.MotTypeOrCode));
            // Entries four to six share one group, so they are ordered by number: "S2" comes
            // before "S10", which a plain string comparison would not do.
            Assert.Equal(new[] { "L", "S2", "S10" }, sorted.Skip(4).Take(3).Select(l => l.Line.Number));
        }
    }
}
