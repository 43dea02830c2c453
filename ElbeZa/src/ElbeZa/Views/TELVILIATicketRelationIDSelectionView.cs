/*
 * Builds the detail text shown for each relation key in a ticket relation selection view,
 * overriding the base formatting so that the key's price level decides what the text contains.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Com.Evletro.Common.Efa.Basic;
using Com.Evletro.Common.Efa.Views;
using Com.Evletro.Common.I18n;
using Com.Evletro.Common.Util;

namespace ElbeZa.Views
{
    public class TELVILIATicketRelationIDSelectionView : TicketRelationIDSelectionView
    {
        public TELVILIATicketRelationIDSelectionView(List<RelationKey> relKeys, RelationKey selectedRelKey) : base(relKeys, selectedRelKey)
        {
        }

        protected override string GetRelationKeyDetail(RelationKey relKey)
        {
            // Stays empty when relKey is null or its price level matches no branch, such as "D"
            // without a Net or "E".
            string rst = "";
            if (relKey != null)
            {
                if (relKey.PriceLevel != null)
                {
                    // Any level beginning with "A" falls back to ID only when Name is null; unit
                    // "Zone", level "A2", ID "7" gives "Zone A2, 7".
                    if (relKey.PriceLevel.StartsWith("A"))
                    {
                        rst = AppConfig.Instance.Ticket_UnitName + " " + relKey.PriceLevel + ", " + (relKey.Name != null ? relKey.Name : relKey.ID);
                    }
                    else if (relKey.PriceLevel.Equals("B") || relKey.PriceLevel.Equals("C"))
                    {
                        rst = rst + AppConfig.Instance.Ticket_UnitName + " " + relKey.PriceLevel + ", ";
                        // No fallback here: a null Name leaves the text ending in ", ".
                        rst = rst + relKey.Name;
                    }
                    else if (relKey.PriceLevel.Equals("D") && relKey.Net != null)
                    {
                        rst = rst + AppConfig.Instance.Ticket_UnitName + " " + relKey.PriceLevel + ", ";
                        // Level "D" shows the localized network label instead of the key's name.
                        rst = rst + I18n.Get("MentzTicketing_TrafficNetwork");
                    }
                }
                else
                {
                    // Without a price level, an empty Name also falls back to ID.
                    if (!String.IsNullOrEmpty(relKey.Name))
                        rst = rst + relKey.Name;
                    else
                        rst = rst + relKey.ID;
                }
            }

            return rst;
        }
    }
}
