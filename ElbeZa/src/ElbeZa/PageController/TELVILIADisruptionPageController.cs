/*
 * Groups disruption notes from the trip backend into display groups keyed by transit line, for the
 * disruption page. The one override walks each note's concerned lines, skips lines whose mode is
 * blacklisted in AppConfig, and merges notes onto lines that AppConfig treats as equal. Notes with
 * no concerned lines go into one of two extra groups, keyed by dummy header lines: a banner group
 * and a general group. These two are added last, so an empty note list still yields both headers
 * with empty lists.
 */
using System.Collections.Generic;
using Com.Evletro.Common.Efa.Basic;
using Com.Evletro.Common.I18n;
using Com.Evletro.Common.Page;
using Com.Evletro.Common.Util;
using Com.Evletro.Companion.Controller.Page;

namespace ElbeZa.PageController
{
    public class TELVILIADisruptionPageController : DisruptionPageController
    {
        public TELVILIADisruptionPageController(PageControllerListener listener) : base(listener)
        {
        }

        /// <summary>
        /// Returns null for a null list, but only after the dictionary has been allocated.
        /// </summary>
        protected override Dictionary<Line, List<Note>> GetDictionaryLineToNoteList(List<Note> noteList)
        {
            Dictionary<Line, List<Note>> dictionaryLineToNoteList = new Dictionary<Line, List<Note>>(new LineForEfaOnlyBranchIdNetEqualityComparer());

            if (noteList == null)
                return null;

            // Both flags are declared outside the loops, so they must be reset after each use (see
            // below); otherwise one match would leak into the checks for later lines and notes.
            bool exitInnerLoop = false;
            bool lineAlreadyInKeySet = false;

            Line bannerHeaderLine = new Line
            {
                // is a code we don't expect from efa. so we can safely create a card that gets filtered away anyway
                MotCode = -100,
                Branch = "DummyBannerBranch",
                Direction = "DummyBannerDir",
                Net = "DummyBannerNet",
                Project = "DummyBannerProject",
                Extension = "DummyBannerExt",
                Id = "DummyBannerId",
                MotType = -100,
                Number = I18n.Get("Disruption_Banner_Name")
            };
            List<Note> bannerNoteList = new List<Note>();

            Line generalHeaderLine = new Line
            {
                MotCode = -99,
                Branch = "DummyBranch",
                Direction = "DummyDir",
                Net = "DummyNet",
                Project = "DummyProject",
                Extension = "DummyExt",
                Id = "DummyId",
                MotType = -99,
                Number = I18n.Get("Disruption_General_Name")
            };

            List<Note> generalNoteList = new List<Note>();

            //use note list from efa and convert
            foreach (Note note in noteList)
            {
                // Only notes with no lines are sorted here; a note of type "bannerInfo" goes to
                // the banner group and any other type to the general group.
                if (note.ConcernedLines.Count == 0)
                {
                    if (("bannerInfo").Equals(note.Type))
                    {
                        bannerNoteList.Add(note);
                    }
                    else
                    {
                        generalNoteList.Add(note);
                    }
                }

                foreach (Line line in note.ConcernedLines)
                {
                    if (!AppConfig.Instance.DisruptionMotBlackList.Contains(line.MotTypeOrCode))
                    {

                        //check for all lines in already existing dictionary
                        foreach (KeyValuePair<Line, List<Note>> pair in dictionaryLineToNoteList)
                        {
                            if (AppConfig.Instance.AreDisrutpionLinesEqual(pair.Key, line))
                            {
                                lineAlreadyInKeySet = true;
                                foreach (Note note2 in pair.Value)
                                {
                                    // This de-duplicates by Note.Equals, so a note naming two
                                    // equal lines is stored once under their shared key.
                                    if (note2.Equals(note))
                                    {
                                        exitInnerLoop = true;
                                    }
                                }
                                if (!exitInnerLoop)
                                {
                                    pair.Value.Add(note);
                                }
                                exitInnerLoop = false;
                            }
                        }

                        if (!lineAlreadyInKeySet)
                        {
                            List<Note> relatedNoteList = new List<Note>();
                            relatedNoteList.Add(note);
                            dictionaryLineToNoteList.Add(line, relatedNoteList);
                        }
                        lineAlreadyInKeySet = false;
                    }
                }
            }

            // The header entries are added after the loop, so they always come after every real
            // line in the dictionary's insertion order.
            dictionaryLineToNoteList.Add(generalHeaderLine, generalNoteList);

            dictionaryLineToNoteList.Add(bannerHeaderLine, bannerNoteList);

            return dictionaryLineToNoteList;
        }
    }
}
