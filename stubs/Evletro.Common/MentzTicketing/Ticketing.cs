// Stand-in for the framework's ticketing services (Com.Evletro.Common.Efa.MentzTicketing, .Ticketing): clock, date types, errors, product crawling and the customizer.
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Evletro.Common.Efa.Basic;
using Com.Evletro.Common.Efa.MentzTicketing.Data;
using Com.Evletro.Common.Efa.MentzTicketing.Views;
using Com.Evletro.Common.Efa.MentzTicketing.Views.CustomOptions;
using Com.Evletro.Common.Efa.Views;
using Mentz.Companion.Efa.MentzTicketing;
using Mentz.Companion.Template.Page;

namespace Com.Evletro.Common.Efa.MentzTicketing
{
    public static class MentzTicketingManager
    {
        /// <summary>
        /// The ticketing clock; only tests set it.
        /// </summary>
        public static Func<DateTime> Clock { get; set; } = () => DateTime.UtcNow;

        /// <summary>
        /// Milliseconds since year 1.
        /// </summary>
        public static long NowTimeStamp()
        {
            return Clock().Ticks / TimeSpan.TicksPerMillisecond;
        }

        public static string GetTicketingSystemDateTimeFormat()
        {
            return "yyyy-MM-dd'T'HH:mm:ss'Z'";
        }
    }

    public class MentzTicketingDateTypeHelper
    {
        public enum MentzTicketingDateType
        {
            WEEKDAY,
            SATURDAY,
            SUNDAY_OR_HOLIDAY
        }

        public static MentzTicketingDateTypeHelper Instance { get; } = new MentzTicketingDateTypeHelper();

        /// <summary>
        /// The fixed-date national holidays count as Sundays.
        /// </summary>
        public MentzTicketingDateType GetDateType(DateTime date)
        {
            bool holiday = (date.Month == 1 && date.Day == 1) || (date.Month == 5 && date.Day == 1) || (date.Month == 10 && date.Day == 3)
                || (date.Month == 12 && (date.Day == 25 || date.Day == 26));
            if (holiday || date.DayOfWeek == DayOfWeek.Sunday)
                return MentzTicketingDateType.SUNDAY_OR_HOLIDAY;
            return date.DayOfWeek == DayOfWeek.Saturday ? MentzTicketingDateType.SATURDAY : MentzTicketingDateType.WEEKDAY;
        }
    }

    public class MentzTicketingError
    {
        public enum ErrorTypes
        {
            AllStopInfosRequired
        }

        public MentzTicketingError(ErrorTypes type)
        {
            Type = type;
        }

        public ErrorTypes Type { get; }
        public string MessageOverride { get; set; }
    }

    public static class MentzTicketingProductCrawler
    {
        /// <summary>
        /// The distinct options the child products offer for a key.
        /// </summary>
        public static List<MentzTicketingConfigurableOption> FindConfigurableOptions(List<MentzTicketingChildProduct> childProducts, string key)
        {
            return childProducts
                .Where(c => c.ConfigurableOptions.ContainsKey(key))
                .Select(c => c.ConfigurableOptions[key])
                .GroupBy(o => o.Value + "|" + o.DetailedValue)
                .Select(g => g.First())
                .ToList();
        }

        /// <summary>
        /// The child products whose option for the key has the value (and the detailed value, where given).
        /// </summary>
        public static List<MentzTicketingChildProduct> CrawlConfigurableOptions(List<MentzTicketingChildProduct> childProducts, string key, string value, string detailedValue = null)
        {
            return childProducts
                .Where(c => c.ConfigurableOptions.TryGetValue(key, out MentzTicketingConfigurableOption o)
                    && o.Value == value && (detailedValue == null || o.DetailedValue == detailedValue))
                .ToList();
        }
    }
}

namespace Com.Evletro.Common.Ticketing
{
    public enum TicketInfoLocation
    {
        TOP
    }

    /// <summary>
    /// Where the ticket shop gets its classes; an app overrides a factory to use its own.
    /// </summary>
    public class TicketingCustomizer
    {
        public virtual MentzTicketingManagerHelper CreateMentzTicketingManagerHelper()
        {
            return new MentzTicketingManagerHelper();
        }

        public virtual MentzTicketingProductView CreateMentzTicketingProductView()
        {
            return new MentzTicketingProductView();
        }

        public virtual MentzTicketingDateTimeCustomOptionView CreateMentzTicketingDateTimeCustomOptionView(MentzTicketingChildProduct childProduct, MentzTicketingCustomOption customOption, EventHandler<AbstractMentzTicketingCustomOptionView.MentzTicketingCustomOptionViewArgs> onValueChangedHandler)
        {
            return new MentzTicketingDateTimeCustomOptionView(childProduct, customOption, onValueChangedHandler);
        }

        public virtual MentzTicketingDetailPage CreateMentzTicketingDetailPage()
        {
            return new MentzTicketingDetailPage();
        }

        public virtual MentzTicketingBalanceViewCell CreateMentzTicketingBalanceViewCell()
        {
            return new MentzTicketingBalanceViewCell();
        }

        public virtual TicketRelationIDSelectionView CreateTicketRelationIDSelectionView(List<RelationKey> relKeys, RelationKey selectedRelKey)
        {
            return new TicketRelationIDSelectionView(relKeys, selectedRelKey);
        }
    }
}
