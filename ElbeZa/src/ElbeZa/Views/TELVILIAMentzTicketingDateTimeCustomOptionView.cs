/*
 * Sets the validity start for the "4-StundenTicket" product by fixed time-of-day rules instead of
 * the base picker behaviour. For that product, unless a date was picked manually, SetDateTime
 * takes the ticketing system's current time and chooses a start. It may also choose an end. It
 * writes the start into the label and reports the values as UTC strings through
 * InvokeValueChanged. Other products, fixed times and manual picks go to the base implementation.
 */
using System;
using Com.Evletro.Common.Efa.MentzTicketing;
using Com.Evletro.Common.Efa.MentzTicketing.Data;
using Com.Evletro.Common.Efa.MentzTicketing.Views.CustomOptions;
using Com.Evletro.Common.Extensions;
using Com.Evletro.Common.Util;

namespace ElbeZa.Views
{
    public class TELVILIAMentzTicketingDateTimeCustomOptionView : MentzTicketingDateTimeCustomOptionView
    {
        public TELVILIAMentzTicketingDateTimeCustomOptionView(MentzTicketingChildProduct childProduct, MentzTicketingCustomOption customOption, EventHandler<AbstractMentzTicketingCustomOptionView.MentzTicketingCustomOptionViewArgs> onValueChangedHandler = null) : base(childProduct, customOption, onValueChangedHandler)
        {
        }

        protected override bool IsTimePickerEnabled()
        {
            // The picker is offered only when the time is not fixed.
            return !_fixedTime;
        }

        protected override void SetDateTime(DateTime? dateTime, bool dateTimeSetManually)
        {
            if (_fixedTime == false)
            {
                // Ticket auf heute abends kaufen
                if (dateTime.HasValue == false || (dateTime.HasValue && dateTimeSetManually == false))
                {
                    if (!_childProduct.ParentProduct.Name.Equals("4-StundenTicket"))
                    {
                        base.SetDateTime(dateTime, dateTimeSetManually);
                        return;
                    }

                    string shortFormat = Com.Evletro.Common.I18n.I18n.CULTURE.DateTimeFormat.ShortDatePattern;
                    // A two-digit year is widened, so "dd.MM.yy" becomes "dd.MM.yyyy HH:mm" after
                    // the time part is appended.
                    if (!shortFormat.Contains("yyyy") && shortFormat.Contains("yy"))
                    {
                        shortFormat = shortFormat.Replace("yy", "yyyy");
                    }
                    shortFormat += " HH:mm";

                    // The ticketing system's millisecond timestamp is turned into ticks for the
                    // DateTime constructor.
                    var now = new DateTime(MentzTicketingManager.NowTimeStamp() * TimeSpan.TicksPerMillisecond);
                    MentzTicketingDateTypeHelper.MentzTicketingDateType type = MentzTicketingDateTypeHelper.Instance.GetDateType(now);
                    MentzTicketingDateTypeHelper.MentzTicketingDateType nextType = MentzTicketingDateTypeHelper.Instance.GetDateType(now.AddDays(1));

                    // Punkt 3 aus den Webinfos
                    if ((type == MentzTicketingDateTypeHelper.MentzTicketingDateType.WEEKDAY && now.Hour < 23)
                        || (now.Hour >= 23 && nextType == MentzTicketingDateTypeHelper.MentzTicketingDateType.WEEKDAY)
                            || (now.DayOfWeek == DayOfWeek.Saturday || (now.DayOfWeek == DayOfWeek.Friday && now.Hour >= 23)))
                    {
                        var localDateText = Com.Evletro.Common.I18n.I18n.Get("MentzTicketing_validFrom_Fixed_Template");
                        _dateTimeLabel.Label.Text = localDateText.Replace("{$}", now.ToString(shortFormat));
                        // The start is converted to UTC using the configured ticketing time zone
                        // before it is reported.
                        _currentUTCDateTime = TimeZoneInfo.ConvertTimeToUtc(now, AppConfig.Instance.MentzTicketingConfig.MentzTicketing_SystemTimeZone);
                        InvokeValueChanged(_customOption.Name, _currentUTCDateTime.Value.ToString(MentzTicketingManager.GetTicketingSystemDateTimeFormat()));
                        return;
                    }

                    DateTime? newDate = now;
                    DateTime? newUntilDate = null;
                    bool valid = false;

                    // Punkt 1 aus den Webinfos
                    if (now.Hour >= 3 && now.Hour < 9)
                    {
                        // Example: at 05:30 on a day the check above rejects, the start moves to
                        // 09:00 the same day; valid stays false and no end is reported.
                        newDate = now.SetTimeOfDay(9, 0, 0);
                    }

                    // Punkt 2 aus den Webinfos
                    if (now.Hour >= 23)
                    {
                        newDate = now;
                        valid = true;
                        // From 23:00 the ticket starts now and runs until 03:00 the next day.
                        var newUntil = newDate.Value.SetTimeOfDay(3, 0, 0).AddDays(1);
                        newUntilDate = TimeZoneInfo.ConvertTimeToUtc(newUntil, AppConfig.Instance.MentzTicketingConfig.MentzTicketing_SystemTimeZone);
                    }

                    // Punkt 4 aus den Websinfos
                    if (now.Hour < 3)
                    {
                        newDate = now;
                        valid = true;
                        // Before 03:00 the ticket starts now and runs until 03:00 the same day.
                        var newUntil = newDate.Value.SetTimeOfDay(3, 0, 0);
                        newUntilDate = TimeZoneInfo.ConvertTimeToUtc(newUntil, AppConfig.Instance.MentzTicketingConfig.MentzTicketing_SystemTimeZone);
                    }

                    _dateTimeLabel.Label.Text = Com.Evletro.Common.I18n.I18n.Get("MentzTicketing_validFrom_Fixed_Template").Replace("{$}", newDate.Value.ToString(shortFormat));
                    _currentUTCDateTime = TimeZoneInfo.ConvertTimeToUtc(newDate.Value, AppConfig.Instance.MentzTicketingConfig.MentzTicketing_SystemTimeZone);
                    // Only the 23:00 and before-03:00 cases pass valid as true; for the
                    // 03:00–09:00 and remaining hours it stays false.
                    InvokeValueChanged(_customOption.Name, _currentUTCDateTime.Value.ToString(MentzTicketingManager.GetTicketingSystemDateTimeFormat()), valid: valid);
                    if (newUntilDate.HasValue)
                        InvokeValueChanged("validUntil", newUntilDate.Value.ToString(MentzTicketingManager.GetTicketingSystemDateTimeFormat()));
                    return;
                }
            }

            // TimePicker wird uebernommen
            base.SetDateTime(dateTime, dateTimeSetManually);
        }
    }
}
