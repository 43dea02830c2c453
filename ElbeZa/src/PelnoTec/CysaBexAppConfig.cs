using ElbeZa;
using PelnoTec.Util;

namespace PelnoTec
{
    /// <summary>
    /// The app's config: runs each init step of the region's config once.
    /// </summary>
    public class CysaBexAppConfig : TELVILIAAppConfigBase
    {
        public CysaBexAppConfig()
        {
            // Shown before a price level, e.g. "Preisstufe A1".
            Ticket_UnitName = "Preisstufe";
            Disruptions_LineComparer = new CysaBexDisruptionLineComparer();

            InitMultiModal();
            InitMotColors();
            InitSettings();
            InitMapFilters();
            ConfigureRealtimeStyles();
            SetCustomizers();
            InitFurtherBaseFuncs();
        }
    }
}
