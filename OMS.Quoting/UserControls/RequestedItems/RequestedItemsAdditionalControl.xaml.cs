/*
 * A user control that takes part in the IAdditionalOrderDateControl auto-open sequence, driven by
 * an AutoOpenOptions dependency property that callers or bindings set.
 */
using MireDex.Common.Extensions;
using OMS.Controls.DateTimeControls;
using OMS.Models.Shared.Settings;
using System.Windows;
using System.Windows.Controls;

namespace OMS.Quoting.UserControls.RequestedItems
{
    public partial class RequestedItemsAdditionalControl : UserControl, IAdditionalOrderDateControl
    {
        public AutoOpenShippingDateTimeOptions AutoOpenOptions
        {
            get => (AutoOpenShippingDateTimeOptions)GetValue(AutoOpenOptionsProperty);
            set => SetValue(AutoOpenOptionsProperty, value);
        }

        /// <summary>
        /// Registered with a null default, so the options object has to be supplied through a
        /// binding or a setter.
        /// </summary>
        public static readonly DependencyProperty AutoOpenOptionsProperty = DependencyProperty.Register(
            nameof(AutoOpenOptions),
            typeof(AutoOpenShippingDateTimeOptions),
            typeof(RequestedItemsAdditionalControl),
            new PropertyMetadata(null));

        public RequestedItemsAdditionalControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This control does no validation of its own, so it never blocks applying.
        /// </summary>
        public bool CanApply()
        {
            return true;
        }

        /// <summary>
        /// The currentControl argument is not consulted here; only the TruckType flag decides
        /// whether the ComboBoxEx drop-down opens.
        /// </summary>
        public void AutoOpenNextControl(AutoOpenItemType currentControl)
        {
            if (AutoOpenOptions.TruckType)
            {
                ComboBoxEx.IsDropDownOpen = true;
            }
        }
    }
}
