using System;
using System.Windows;
using System.Windows.Controls;

using OMS.Controls.DateTimeControls;
using OMS.Models.Shared.Settings;

namespace OMS.UserControls.Orders.SaleOrder;

/// <summary>
/// Interaction logic for ShippingAdditionalContent.xaml
/// </summary>
public partial class ShippingAdditionalContent: IAdditionalOrderDateControl
{
    #region Constructor

    /// <summary>
    /// Provides instance of the <see cref="ShippingAdditionalContent"/>.
    /// </summary>
    public ShippingAdditionalContent()
    {
        InitializeComponent();
    }

    #endregion

    #region Dependency Properties

    /// <summary>
    /// Represents the <see cref="AutoOpenOptions"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty AutoOpenOptionsProperty =
        DependencyProperty.Register(nameof(AutoOpenOptions),
                                    typeof(AutoOpenShippingDateTimeOptions),
                                    typeof(ShippingAdditionalContent),
                                    new PropertyMetadata(new AutoOpenShippingDateTimeOptions()));

    /// <summary>
    /// Represents the <see cref="ParentControl"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty ParentControlProperty = DependencyProperty.Register(nameof(ParentControl),
        typeof(IOrderDateControl),
        typeof(ShippingAdditionalContent),
        new PropertyMetadata(null));

    #endregion

    #region Properties

    /// <summary>
    /// Provides access to the auto open options.
    /// </summary>
    public AutoOpenShippingDateTimeOptions AutoOpenOptions
    {
        get => (AutoOpenShippingDateTimeOptions)GetValue(AutoOpenOptionsProperty);
        set => SetValue(AutoOpenOptionsProperty, value);
    }

    /// <summary>
    /// Represents the parent control.
    /// </summary>
    public IOrderDateControl ParentControl
    {
        get => (IOrderDateControl)GetValue(ParentControlProperty);
        set => SetValue(ParentControlProperty, value);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Represends the method to indicate if the control data is valid.
    /// </summary>
    /// <returns></returns>
    public bool CanApply()
    {
        // Only the truck type control's validation errors are checked; errors on the other fields
        // do not block applying.
        return !System.Windows.Controls.Validation.GetHasError(FirstControl);
    }

    /// <summary>
    /// Opens the next auto open control.
    /// </summary>
    /// <param name="currentControl">The current auto open control.</param>
    public void AutoOpenNextControl(AutoOpenItemType currentControl)
    {
        // Without a parent there is no popup to keep open and nothing to notify, so the chain does
        // nothing.
        if (ParentControl is null)
        {
            return;
        }

        // The parent re-evaluates whether it can apply before any field opens, so every step of
        // the chain refreshes that state.
        ParentControl.RaiseCanApply();

        // Once the popup has closed, opening a drop-down inside it would show nothing, so the
        // chain stops here.
        if (!ParentControl.IsPopupOpen)
        {
            // No need to proceed there
            return;
        }

        // Each step opens its own field when its option is set and the field is visible to hits
        // and enabled; otherwise it recurses into the next step. The order is truck type, cancel
        // date, instructions, representatives, contact name, cell phone, and the chain ends at
        // AdaCode.
        switch (currentControl)
        {
            // None starts the chain at the first field.
            case AutoOpenItemType.None:
                AutoOpenNextControl(AutoOpenItemType.TruckType);
                break;
            case AutoOpenItemType.TruckType:
                if (AutoOpenOptions.TruckType && FirstControl.IsHitTestVisible && FirstControl.IsEnabled)
                {
                    FirstControl.IsDropDownOpen = true;
                    break;
                }

                AutoOpenNextControl(AutoOpenItemType.CancelDate);
                break;
            case AutoOpenItemType.CancelDate:
                if (AutoOpenOptions.CancelDate && CancelDateControl.IsHitTestVisible && CancelDateControl.IsEnabled)
                {
                    CancelDateControl.IsDropDownOpen = true;
                    break;
                }

                AutoOpenNextControl(AutoOpenItemType.ShippingInstructions);
                break;
            case AutoOpenItemType.ShippingInstructions:
                if (AutoOpenOptions.ShippingInstructions && SecondControl.IsHitTestVisible && SecondControl.IsEnabled)
                {
                    SecondControl.OpenFirstItem();
                    break;
                }

                AutoOpenNextControl(AutoOpenItemType.Representative);
                break;
            case AutoOpenItemType.Representative:
                if (AutoOpenOptions.Representatives && ThirdControl.IsHitTestVisible && ThirdControl.IsEnabled)
                {
                    ThirdControl.IsDropDownOpen = true;
                    break;
                }

                AutoOpenNextControl(AutoOpenItemType.ContactName);
                break;
            case AutoOpenItemType.ContactName:
                if (AutoOpenOptions.ContactName && FourthControl.IsHitTestVisible && FourthControl.IsEnabled)
                {
                    FourthControl.IsDropDownOpen = true;
                    break;
                }

                AutoOpenNextControl(AutoOpenItemType.CellPhone);
                break;
            // The cell phone field has no auto-open option; it always takes focus when it is
            // hit-testable and enabled.
            case AutoOpenItemType.CellPhone:
                if (FifthControl.IsHitTestVisible && FifthControl.IsEnabled)
                {
                    FifthControl.Focus();
                    break;
                }

                AutoOpenNextControl(AutoOpenItemType.AdaCode);
                break;
            // AdaCode ends the chain, so the recursion always stops here.
            case AutoOpenItemType.AdaCode: break;
            default:
                // Any other value moves one step forward by enum order, which relies on the enum
                // values following the field order.
                AutoOpenNextControl(currentControl + 1);
                break;
        }
    }

    #endregion

    #region Non Public Methods

    /// <summary>
    /// Handles the <see cref="Control.SelectionChanged" /> event of the first control.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnFirstControlSelectionChanged(object sender, EventArgs e)
    {
        // After a truck type is chosen, the chain continues with the cancel date.
        AutoOpenNextControl(AutoOpenItemType.CancelDate);
    }

    /// <summary>
    /// Handles the <see cref="Control.SelectionChanged" /> event of the second control.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void SecondControlOnSelectionChanged(object sender, EventArgs e)
    {
        AutoOpenNextControl(AutoOpenItemType.Representative);
    }

    /// <summary>
    /// Handles the <see cref="Control.SelectionChanged" /> event of the third control.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnThirdControlSelectionChanged(object sender, EventArgs e)
    {
        AutoOpenNextControl(AutoOpenItemType.ContactName);
    }

    /// <summary>
    /// Handles the <see cref="Control.SelectionChanged" /> event of the fourth control.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void OnFourthControlSelectionChanged(object sender, EventArgs e)
    {
        AutoOpenNextControl(AutoOpenItemType.CellPhone);
    }

    /// <summary>
    /// Handles the <see cref="Calendar.CalendarClosed"/> event for the cancel date control.
    /// </summary>
    /// <param name="sender">The sender of the event.</param>
    /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
    private void OnCancelDateControlCalendarClosed(object sender, RoutedEventArgs e)
    {
        // Closing the calendar without choosing a date leaves the user on the cancel date instead
        // of moving on.
        if (!CancelDateControl.SelectedDate.HasValue)
        {
            return;
        }

        AutoOpenNextControl(AutoOpenItemType.ShippingInstructions);
    }

    #endregion
}
