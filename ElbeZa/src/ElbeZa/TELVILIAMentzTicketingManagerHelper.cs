/*
 * Customises how the ticketing helper fills product custom options from a ticket and a trip.
 * GetValueForCustomOptionKey checks the key in a fixed order: "validFrom", then relation keys,
 * then origin zone keys, and hands every other key to the base class. HasCustomOption lets the
 * zone branches stay empty whenever a relation option is also present, and
 * FillAdditionalProductData adds network, zone and price-level entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Com.Evletro.Common.Util;
using Com.Evletro.Common.Util.Basic;
using Com.Evletro.Common.Efa.Basic;
using Com.Evletro.Common.Efa.MentzTicketing.Data;
using Com.Evletro.Common.Efa.MentzTicketing;
using Com.Evletro.Common.Extensions;

using Mentz.Companion.Efa.MentzTicketing;

namespace ElbeZa
{
    public class TELVILIAMentzTicketingManagerHelper : MentzTicketingManagerHelper
    {
        /// <summary>
        /// For "validFrom", PlannedDepartureStamp is read as milliseconds counted from DateTime's
        /// zero point: a stamp of 1000 gives 10,000,000 ticks, one second. That local time in the
        /// configured ticketing time zone is converted to UTC and formatted with the ticketing
        /// system's date format.
        /// </summary>
        protected override string GetValueForCustomOptionKey(string key, MentzTicketingChildProduct childProduct, Ticket ticket, Trip trip, List<MentzTicketingCustomOption> allCustomOptions = null)
        {
            // Format data-time if custom-option key is "validFrom"
            if ("validFrom".Equals(key, StringComparison.OrdinalIgnoreCase))
                return TimeZoneInfo.ConvertTimeToUtc(
                        new DateTime(trip.PlannedDepartureStamp * TimeSpan.TicksPerMillisecond),
                        AppConfig.Instance.MentzTicketingConfig.MentzTicketing_SystemTimeZone)
                    .ToString(MentzTicketingManager.GetTicketingSystemDateTimeFormat());

            // Format relations if custom-option key ends with "relationId" or "originProductInstance"
            if (key.EndsWith("relationId", StringComparison.OrdinalIgnoreCase) || "originProductInstance".Equals(key, StringComparison.OrdinalIgnoreCase))
            {
                // No relation-key defined in ticket
                if (ticket.RelationKeys.Count == 0)
                    return null;

                // More than one relation-key
                else if (ticket.RelationKeys.Count > 1)
                {
                    // Several relation keys are joined with ";", and each one gets "#Name" only
                    // when it has a name. For keys "A" (no name) and "B" named "X" the result is
                    // "A;B#X".
                    StringBuilder sb = new StringBuilder();

                    int i = 0;
                    foreach (RelationKey relKey in ticket.RelationKeys)
                    {
                        if (i > 0) sb.Append(";");
                        sb.Append(relKey.ID);

                        if (!string.IsNullOrEmpty(relKey.Name))
                        {
                            sb.Append("#");
                            sb.Append(relKey.Name);
                        }

                        i++;
                    }
                    return sb.ToString();
                }

                // Only one relation key
                else
                {
                    // A single key uses the same "ID#Name" form without a separator, for example
                    // "A" or "B#X".
                    string relationKey = ticket.RelationKeys[0].ID;

                    if (!string.IsNullOrEmpty(ticket.RelationKeys[0].Name))
                        relationKey = relationKey + "#" + ticket.RelationKeys[0].Name;

                    return relationKey;
                }
            }

            // Format zone if custom-option key ends with "originZoneId" or "originZoneName" and "relationId" isn't set
            // more general: if "1k" wasn't set as relation
            if (key.EndsWith("originZoneId", StringComparison.OrdinalIgnoreCase))
            {
                // The trip's first tariff zone fills the key only when no option named exactly
                // "relationId" or "originProductInstance" exists. With a relation option present,
                // the code falls through to return null, and a null option list counts as having
                // neither option.
                if (!HasCustomOption("relationId", allCustomOptions)
                    && !(HasCustomOption("originProductInstance", allCustomOptions)))
                {
                    // No tariff-zone set in trip
                    if (trip.TariffZones == null || trip.TariffZones.Count == 0)
                        return null;

                    // Only the first tariff zone is used.
                    return trip.TariffZones[0];
                }
            }
            else if (key.EndsWith("originZoneName", StringComparison.OrdinalIgnoreCase))
            {
                if (!HasCustomOption("relationId", allCustomOptions)
                    && !(HasCustomOption("originProductInstance", allCustomOptions)))
                {
                    // No tariff-zone set in trip
                    if (trip.TariffZones == null || trip.TariffZones.Count == 0)
                        return null;

                    // Same rule as the originZoneId branch, and it also returns the zone value
                    // itself, not a zone name.
                    return trip.TariffZones[0];
                }
            }
            else
            {
                // Any key not matched above goes to the base implementation, which receives null
                // in place of the option list.
                return base.GetValueForCustomOptionKey(key, childProduct, ticket, trip, null);
            }

            // Reached only when a zone key was suppressed because a relation option exists.
            return null;
        }

        /// <summary>
        /// Matches option names ignoring case and returns false for a null list.
        /// </summary>
        private bool HasCustomOption(string name, List<MentzTicketingCustomOption> customOptions)
        {
            return customOptions != null && customOptions.Count((co) => co.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) > 0;
        }

        /// <summary>
        /// Adds "net" and "pricelevel" from the ticket, and adds "zones" only when the trip has a
        /// zone list. The zones are joined with ";", so zones "10" and "11" become "10;11".
        /// </summary>
        protected override void FillAdditionalProductData(MentzTicketingProductData productData, Ticket ticket, Trip trip)
        {
            // Tariff stuff
            productData.AdditionalData.Add("net", ticket.TrafficNetworkId);

            if (trip.TariffZones != null)
                productData.AdditionalData.Add("zones", string.Join(";", trip.TariffZones));

            productData.AdditionalData.Add("pricelevel", ticket.Units);
        }
    }
}
