// Stand-in for the framework's ticket shop option views (Com.Evletro.Common.Efa.MentzTicketing.Views*): plain pickers and buttons that raise the framework's events.
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Evletro.Common.Efa.Basic;
using Com.Evletro.Common.Efa.MentzTicketing.Data;
using Com.Evletro.Common.Efa.Views;
using Com.Evletro.Common.Util;
using Xamarin.Forms;

namespace Com.Evletro.Common.Efa.MentzTicketing.Views.ConfigurableOptions
{
    /// <summary>
    /// A picker of the values left for one configurable option.
    /// </summary>
    public class MentzTicketingConfigurableOptionView : ContentView
    {
        private readonly MentzTicketingConfigurableOption _option;
        private readonly List<MentzTicketingConfigurableOption> _availableOptions;
        private readonly Picker _picker;

        public MentzTicketingConfigurableOptionView(MentzTicketingConfigurableOption option, List<MentzTicketingConfigurableOption> availableOptions)
        {
            _option = option;
            _availableOptions = availableOptions;
            _picker = new Picker { ItemsSource = availableOptions.Select(o => o.Value).ToList() };
            _picker.SelectedIndexChanged += (sender, e) =>
            {
                if (_picker.SelectedIndex >= 0)
                    OnConfigurableOptionsFound?.Invoke(this, new List<MentzTicketingConfigurableOption> { _availableOptions[_picker.SelectedIndex] });
            };
            Content = _picker;
        }

        public event EventHandler<List<MentzTicketingConfigurableOption>> OnConfigurableOptionsFound;

        public void SetSelectedConfigurableOption(MentzTicketingConfigurableOption option)
        {
            _picker.SelectedIndex = _availableOptions.FindIndex(o => o.Value == option.Value);
        }

        public View GetLabelView()
        {
            return new Label { Text = I18n.I18n.Get("MentzTicketing_Option_" + _option.Key) };
        }
    }
}

namespace Com.Evletro.Common.Efa.MentzTicketing.Views
{
    /// <summary>
    /// One button per option a descriptor offers; Init shows them and picks the predefined one.
    /// </summary>
    public class MentzTicketingDescriptorView : ContentView
    {
        public class MentzTicketingDescriptorEventArgs : EventArgs
        {
            public Dictionary<MentzTicketingCustomOption, string> DescriptorCustomOptions { get; } = new Dictionary<MentzTicketingCustomOption, string>();
            public MentzTicketingConfigurableOption ConfigurableOption { get; set; }
        }

        private readonly IMentzTicketingDescriptor _descriptor;
        private readonly List<MentzTicketingConfigurableOption> _availableOptions;
        private readonly MentzTicketingProductData _predefinedProductData;

        public MentzTicketingDescriptorView(IMentzTicketingDescriptor descriptor, List<MentzTicketingConfigurableOption> availableOptions, MentzTicketingProductData predefinedProductData)
        {
            _descriptor = descriptor;
            _availableOptions = availableOptions;
            _predefinedProductData = predefinedProductData;
        }

        public event EventHandler<MentzTicketingDescriptorEventArgs> OnConfigurableOptionFound;

        public void Init()
        {
            var layout = new StackLayout();
            foreach (MentzTicketingConfigurableOption option in _availableOptions)
            {
                var button = new Button { Text = option.Value };
                button.Clicked += (sender, e) => OnConfigurableOptionFound?.Invoke(this, new MentzTicketingDescriptorEventArgs { ConfigurableOption = option });
                layout.Children.Add(button);
            }
            Content = layout;

            if (_predefinedProductData != null && _predefinedProductData.ConfigurableOptions.TryGetValue(_descriptor.ConcernedConfigurableOption.Key, out MentzTicketingConfigurableOption predefined))
                OnConfigurableOptionFound?.Invoke(this, new MentzTicketingDescriptorEventArgs { ConfigurableOption = predefined });
        }
    }

    public class MentzTicketingTariffZoneDescriptorView : MentzTicketingDescriptorView
    {
        public MentzTicketingTariffZoneDescriptorView(MentzTicketingTariffZonesDescriptor descriptor, List<MentzTicketingConfigurableOption> availableOptions, MentzTicketingProductData predefinedProductData)
            : base(descriptor, availableOptions, predefinedProductData)
        {
        }
    }
}

namespace Com.Evletro.Common.Efa.MentzTicketing.Views.CustomOptions
{
    /// <summary>
    /// A view for one custom option; it reports each value to the handler it was built with.
    /// </summary>
    public abstract class AbstractMentzTicketingCustomOptionView : ContentView
    {
        public class MentzTicketingCustomOptionViewArgs : EventArgs
        {
            public MentzTicketingCustomOptionViewArgs(string name, string value, bool valid)
            {
                Name = name;
                Value = value;
                Valid = valid;
            }

            public string Name { get; }
            public string Value { get; }
            public bool Valid { get; }
        }

        private readonly EventHandler<MentzTicketingCustomOptionViewArgs> _onValueChangedHandler;
        protected MentzTicketingChildProduct _childProduct;
        protected MentzTicketingCustomOption _customOption;

        protected AbstractMentzTicketingCustomOptionView(MentzTicketingChildProduct childProduct, MentzTicketingCustomOption customOption, EventHandler<MentzTicketingCustomOptionViewArgs> onValueChangedHandler)
        {
            _childProduct = childProduct;
            _customOption = customOption;
            _onValueChangedHandler = onValueChangedHandler;
        }

        protected void InvokeValueChanged(string name, string value, bool valid = true)
        {
            _onValueChangedHandler?.Invoke(this, new MentzTicketingCustomOptionViewArgs(name, value, valid));
        }
    }

    /// <summary>
    /// A date option: "-1" (now) once built, then the date the user picks, sent in UTC.
    /// </summary>
    public class MentzTicketingDateTimeCustomOptionView : AbstractMentzTicketingCustomOptionView
    {
        protected bool _fixedTime;
        protected ClickableLabel _dateTimeLabel = new ClickableLabel(new Label());
        protected DateTime? _currentUTCDateTime;

        public MentzTicketingDateTimeCustomOptionView(MentzTicketingChildProduct childProduct, MentzTicketingCustomOption customOption, EventHandler<MentzTicketingCustomOptionViewArgs> onValueChangedHandler = null)
            : base(childProduct, customOption, onValueChangedHandler)
        {
            var picker = new DatePicker { IsEnabled = IsTimePickerEnabled() };
            picker.DateSelected += (sender, e) => SetDateTime(e.NewDate, true);
            Content = new StackLayout { Children = { _dateTimeLabel, picker } };
            SetDateTime(null, false);
        }

        protected virtual bool IsTimePickerEnabled()
        {
            return true;
        }

        protected virtual void SetDateTime(DateTime? dateTime, bool dateTimeSetManually)
        {
            if (!dateTime.HasValue)
            {
                _currentUTCDateTime = null;
                _dateTimeLabel.Label.Text = I18n.I18n.Get("Now");
                InvokeValueChanged(_customOption.Name, "-1");
                return;
            }
            _dateTimeLabel.Label.Text = dateTime.Value.ToString("g", I18n.I18n.CULTURE);
            _currentUTCDateTime = TimeZoneInfo.ConvertTimeToUtc(dateTime.Value, AppConfig.Instance.MentzTicketingConfig.MentzTicketing_SystemTimeZone);
            InvokeValueChanged(_customOption.Name, _currentUTCDateTime.Value.ToString(MentzTicketingManager.GetTicketingSystemDateTimeFormat()));
        }
    }

    /// <summary>
    /// A relation option; its value is the picked relation key's id.
    /// </summary>
    public class MentzTicketingRelationIdCustomOptionView : AbstractMentzTicketingCustomOptionView
    {
        private readonly Label _label = new Label();

        public MentzTicketingRelationIdCustomOptionView(MentzTicketingChildProduct childProduct, MentzTicketingCustomOption customOption, EventHandler<MentzTicketingCustomOptionViewArgs> onValueChangedHandler = null)
            : base(childProduct, customOption, onValueChangedHandler)
        {
            Content = _label;
        }

        public RelationKey SelectedValue { get; private set; }

        /// <summary>
        /// Picks the first of the keys a stop's zone reply gave.
        /// </summary>
        public void SetPredefinedValue(List<RelationKey> relationKeys)
        {
            SelectedValue = relationKeys.FirstOrDefault();
            _label.Text = SelectedValue?.Name ?? SelectedValue?.ID;
            InvokeValueChanged(_customOption.Name, SelectedValue?.ID);
        }

        public void SetPredefinedValue(string value)
        {
            SelectedValue = null;
            _label.Text = value;
            InvokeValueChanged(_customOption.Name, value);
        }
    }
}
