// Stand-in for the framework's ticketing data (Com.Evletro.Common.Efa.MentzTicketing.Data, .ViewModels) as the ticket server sends it.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Com.Evletro.Common.Efa.MentzTicketing.Data
{
    public class MentzTicketingProduct
    {
        public string Name { get; set; }
        public string Provider { get; set; }
        public bool IsSubscriptionTicket { get; set; }

        /// <summary>
        /// The options the user chooses in turn, one level each.
        /// </summary>
        public List<MentzTicketingConfigurableOption> ConfigurableOptions { get; set; } = new List<MentzTicketingConfigurableOption>();
        public List<MentzTicketingChildProduct> ChildProducts { get; set; } = new List<MentzTicketingChildProduct>();
        public MentzTicketingCreditProductInfo CreditProductInfo { get; set; }
        public Dictionary<MentzTicketingConfigurableOption, IMentzTicketingDescriptor> Descriptors { get; set; }
    }

    public class MentzTicketingCreditProductInfo
    {
        public string ChargeSKU { get; set; }
    }

    /// <summary>
    /// One variant of a product, with its value for each configurable option.
    /// </summary>
    public class MentzTicketingChildProduct
    {
        public MentzTicketingProduct ParentProduct { get; set; }
        public Dictionary<string, MentzTicketingConfigurableOption> ConfigurableOptions { get; set; } = new Dictionary<string, MentzTicketingConfigurableOption>();
        public List<MentzTicketingCustomOption> CustomOptions { get; set; } = new List<MentzTicketingCustomOption>();
        public decimal Price { get; set; }
        public bool IsOnlyFromJourneyPlanner { get; set; }
    }

    /// <summary>
    /// A value the buyer gives (a date, a relation, a stop); Type "date" for dates.
    /// </summary>
    public class MentzTicketingCustomOption
    {
        public string Name { get; set; }
        public string Type { get; set; }
    }

    public class MentzTicketingConfigurableOption
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public string DetailedValue { get; set; }
    }

    /// <summary>
    /// A child product with the values a trip and a ticket give it, shown predefined in the shop.
    /// </summary>
    public class MentzTicketingProductData
    {
        public MentzTicketingChildProduct ChildProduct { get; set; }
        public bool ValueChangeAllowed { get; set; }
        public Dictionary<MentzTicketingCustomOption, string> CustomOptions { get; } = new Dictionary<MentzTicketingCustomOption, string>();
        public Dictionary<string, MentzTicketingConfigurableOption> ConfigurableOptions { get; set; } = new Dictionary<string, MentzTicketingConfigurableOption>();
        public Dictionary<string, string> AdditionalData { get; } = new Dictionary<string, string>();
    }

    public class MentzTicketingShoppingCartItem
    {
        /// <summary>
        /// Starts with the child product's custom options unset.
        /// </summary>
        public MentzTicketingShoppingCartItem(MentzTicketingChildProduct childProduct)
        {
            ChildProduct = childProduct;
            foreach (MentzTicketingCustomOption customOption in childProduct.CustomOptions)
                CustomOptions[customOption.Name] = null;
        }

        public MentzTicketingChildProduct ChildProduct { get; set; }
        public Dictionary<string, string> CustomOptions { get; } = new Dictionary<string, string>();
        public bool IsOnlyFromJourneyPlanner => ChildProduct.IsOnlyFromJourneyPlanner;

        public void AddCustomOption(string name, string value)
        {
            CustomOptions[name] = value;
        }

        public bool HasCustomOption(string name)
        {
            return CustomOptions.ContainsKey(name);
        }

        /// <summary>
        /// Ready once every custom option has a value.
        /// </summary>
        public bool IsReadyToPurchase()
        {
            return CustomOptions.Values.All(v => v != null);
        }
    }

    public class MentzTicketingCurrentBalance
    {
        public Dictionary<string, int> UserCredit { get; set; } = new Dictionary<string, int>();
    }

    /// <summary>
    /// A bought ticket as the detail page shows it; null parts are not shown.
    /// </summary>
    public class MentzTicketingPurchasedTicket
    {
        public string ProductName { get; set; }
        public string TicketHolder { get; set; }
        public string ValidFrom { get; set; }
        public string ValidUntil { get; set; }
        public string OriginPlace { get; set; }
        public string LocationInfoPlace { get; set; }
        public string LocationInfoStop { get; set; }
        public string LocationInfoArea { get; set; }
        public string RelationId { get; set; }
    }

    public interface IMentzTicketingDescriptor
    {
        MentzTicketingConfigurableOption ConcernedConfigurableOption { get; }
    }

    public class MentzTicketingDescriptor : IMentzTicketingDescriptor
    {
        public MentzTicketingConfigurableOption ConcernedConfigurableOption { get; set; }
    }

    public class MentzTicketingTariffZonesDescriptor : IMentzTicketingDescriptor
    {
        public MentzTicketingConfigurableOption ConcernedConfigurableOption { get; set; }
    }
}

namespace Com.Evletro.Common.Efa.MentzTicketing.ViewModels
{
    public class MentzTicketingOrderViewModel
    {
        public object Ticket { get; set; }
        public ICommand BalanceClickCommand { get; set; }
    }
}
