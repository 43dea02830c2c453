// Stand-in for the framework's disruption page controller and view model (Com.Evletro.Companion.Controller.Page, .ViewModels.Disruption); the page is not rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Evletro.Common.Efa.Basic;
using Com.Evletro.Common.Page;
using Com.Evletro.Common.Util;
using Com.Evletro.Companion.Util;
using Com.Evletro.Companion.ViewModels.Disruption;

namespace Com.Evletro.Companion.ViewModels.Disruption
{
    /// <summary>
    /// One card of the disruption page: a line and its notes.
    /// </summary>
    public class DisruptionLineViewModel
    {
        public DisruptionLineViewModel(Line line, List<Note> notes)
        {
            Line = line;
            Notes = notes;
        }

        public Line Line { get; }
        public List<Note> Notes { get; }
        public int MotTypeOrCode => Line.MotTypeOrCode;
    }
}

namespace Com.Evletro.Companion.Controller.Page
{
    public class DisruptionPageController
    {
        /// <summary>
        /// The controller class the disruption page creates.
        /// </summary>
        public static Type TEMPLATE_TYPE { get; set; } = typeof(DisruptionPageController);

        public DisruptionPageController(PageControllerListener listener)
        {
        }

        /// <summary>
        /// The cards for the notes last received.
        /// </summary>
        public List<DisruptionLineViewModel> DisruptionLines { get; private set; } = new List<DisruptionLineViewModel>();

        /// <summary>
        /// Takes the notes the server sent: one card per line that has notes, ordered by the app's comparer.
        /// </summary>
        public void SetNotes(List<Note> notes)
        {
            IEnumerable<DisruptionLineViewModel> lines = (GetDictionaryLineToNoteList(notes) ?? new Dictionary<Line, List<Note>>())
                .Where(entry => entry.Value.Count > 0)
                .Select(entry => new DisruptionLineViewModel(entry.Key, entry.Value));
            IComparer<DisruptionLineViewModel> comparer = (AppConfig.Instance as CompanionAppConfig)?.Disruptions_LineComparer;
            DisruptionLines = (comparer == null ? lines : lines.OrderBy(line => line, comparer)).ToList();
        }

        protected virtual Dictionary<Line, List<Note>> GetDictionaryLineToNoteList(List<Note> noteList)
        {
            var dictionary = new Dictionary<Line, List<Note>>(new LineForEfaOnlyBranchIdNetEqualityComparer());
            foreach (Note note in noteList ?? new List<Note>())
            {
                foreach (Line line in note.ConcernedLines)
                {
                    if (!dictionary.ContainsKey(line))
                        dictionary[line] = new List<Note>();
                    dictionary[line].Add(note);
                }
            }
            return dictionary;
        }
    }
}
