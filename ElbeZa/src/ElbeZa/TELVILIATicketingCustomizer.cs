/*
 * Six factory overrides, each building a new instance of one of this app's ticketing subclasses on
 * every call, so no view, page or helper is shared between callers. Only the date/time option view
 * and the relation selection view take arguments, and both forward them to their constructors
 * unchanged.
 */
using System;
using System.Collections.Generic;
using Com.Evletro.Common.Efa.Basic;
using Com.Evletro.Common.Efa.MentzTicketing.Data;
using Com.Evletro.Common.Efa.MentzTicketing.Views;
using Com.Evletro.Common.Efa.MentzTicketing.Views.CustomOptions;
using Com.Evletro.Common.Efa.Views;
using Com.Evletro.Common.Ticketing;
using ElbeZa.Pages;
using ElbeZa.Views;
using Mentz.Companion.Efa.MentzTicketing;
using Mentz.Companion.Template.Page;

namespace ElbeZa
{
    /// <summary>
    /// Hands the ticket shop this app's ticketing classes in place of the framework's defaults.
    /// </summary>
    public class TELVILIATicketingCustomizer : TicketingCustomizer
    {
        public override MentzTicketingManagerHelper CreateMentzTicketingManagerHelper()
        {
            return new TELVILIAMentzTicketingManagerHelper();
        }

        public override MentzTicketingProductView CreateMentzTicketingProductView()
        {
            return new TELVILIAMentzTicketingProductView();
        }

        public override MentzTicketingDateTimeCustomOptionView CreateMentzTicketingDateTimeCustomOptionView(MentzTicketingChildProduct childProduct, MentzTicketingCustomOption customOption, EventHandler<AbstractMentzTicketingCustomOptionView.MentzTicketingCustomOptionViewArgs> onValueChangedHandler)
        {
            return new TELVILIAMentzTicketingDateTimeCustomOptionView(childProduct, customOption, onValueChangedHandler);
        }

        public override MentzTicketingDetailPage CreateMentzTicketingDetailPage()
        {
            return new TELVILIAMentzTicketingDetailPage();
        }

        public override MentzTicketingBalanceViewCell CreateMentzTicketingBalanceViewCell()
        {
            return new TELVILIABalanceViewCell();
        }

        /// <summary>
        /// Neither the key list nor the preselected key is checked here; both go to the view
        /// exactly as the caller passed them.
        /// </summary>
        public override TicketRelationIDSelectionView CreateTicketRelationIDSelectionView(List<RelationKey> relKeys, RelationKey selectedRelKey)
        {
            return new TELVILIATicketRelationIDSelectionView(relKeys, selectedRelKey);
        }
    }
}
