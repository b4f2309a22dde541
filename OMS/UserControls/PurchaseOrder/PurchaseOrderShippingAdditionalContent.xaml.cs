/*
 * Adds extra shipping fields to an order date popup and can open them one after another. The host
 * is reached through ParentControl, and AutoOpenOptions decides which steps may open on their own.
 * The selection and calendar-close handlers call AutoOpenNextControl with the following step, and
 * that method keeps advancing through AutoOpenItemType until an enabled control opens or Approve
 * is reached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using OMS.Controls.DateTimeControls;
using OMS.Models.Shared.Settings;
using OMS.View.Core.Controls;

namespace OMS.UserControls.PurchaseOrder;

public partial class PurchaseOrderShippingAdditionalContent : UserControl, IAdditionalOrderDateControl
{
    /// <summary>
    /// Host date control; while it is null the auto-open chain does nothing.
    /// </summary>
    public static readonly DependencyProperty ParentControlProperty =
        DependencyProperty.Register(nameof(ParentControl), typeof(IOrderDateControl), typeof(PurchaseOrderShippingAdditionalContent), new PropertyMetadata(null));

    /// <summary>
    /// Per-step switches; a step whose switch is off is skipped.
    /// </summary>
    public static readonly DependencyProperty AutoOpenOptionsProperty =
        DependencyProperty.Register(nameof(AutoOpenOptions), typeof(AutoOpenShippingDateTimeOptions), typeof(PurchaseOrderShippingAdditionalContent), new PropertyMetadata(new AutoOpenShippingDateTimeOptions()));

    public PurchaseOrderShippingAdditionalContent()
    {
        InitializeComponent();
    }

    public IOrderDateControl ParentControl
    {
        get => (IOrderDateControl)GetValue(ParentControlProperty);
        set => SetValue(ParentControlProperty, value);
    }

    public AutoOpenShippingDateTimeOptions AutoOpenOptions
    {
        get => (AutoOpenShippingDateTimeOptions)GetValue(AutoOpenOptionsProperty);
        set => SetValue(AutoOpenOptionsProperty, value);
    }

    /// <summary>
    /// Lets the host refuse to apply while the truck-type combo box shows a WPF validation error.
    /// </summary>
    public bool CanApply()
    {
        return !System.Windows.Controls.Validation.GetHasError(ComboBoxEx);
    }

    public void AutoOpenNextControl(AutoOpenItemType currentControl)
    {
        if (ParentControl == null)
        {
            return;
        }

        // The host rechecks CanApply on every step, even when the popup is closed and nothing
        // opens.
        ParentControl.RaiseCanApply();
        if (!ParentControl.IsPopupOpen)
        {
            return;
        }

        // Opens the control for this step if its switch is on, then stops; otherwise it drops to
        // the recursive call. For example, with CancelDate off, a call with CancelDate recurses
        // with CancelDate + 1, and Approve ends the chain.
        switch (currentControl)
        {
            case AutoOpenItemType.TruckType:
                if (AutoOpenOptions.TruckType)
                {
                    ComboBoxEx.IsDropDownOpen = true;
                    return;
                }

                break;
            case AutoOpenItemType.CancelDate:
                if (AutoOpenOptions.CancelDate)
                {
                    CancelDateControl.IsDropDownOpen = true;
                    return;
                }

                break;
            case AutoOpenItemType.ContactName:
                if (AutoOpenOptions.ContactName)
                {
                    MultiSelectComboBox.Open();
                    return;
                }

                break;
            case AutoOpenItemType.Approve:
                return;
        }

        AutoOpenNextControl(currentControl + 1);
    }

    private void OnCancelDateControlCalendarClosed(object sender, RoutedEventArgs e)
    {
        // Only a chosen date advances the chain; closing the calendar without a date does nothing.
        if (CancelDateControl.SelectedDate != null)
            AutoOpenNextControl(AutoOpenItemType.ContactName);
    }

    private void OnComboBoxExSelectionChanged(object sender, EventArgs e)
    {
        // A truck type was picked, so the chain resumes at the step after it.
        AutoOpenNextControl(AutoOpenItemType.CancelDate);
    }
}
