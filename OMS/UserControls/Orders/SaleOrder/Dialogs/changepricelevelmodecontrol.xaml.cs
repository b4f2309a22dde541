/*
 * Dialog content for picking a PriceLevelType with radio buttons. Initialize checks the button
 * that matches the current mode and attaches the Save and Cancel handlers. Save maps the checked
 * button back to a PriceLevelType and passes it to DialogContainer.SetResult, while Cancel returns
 * null instead of a mode.
 */
using OMS.Shared.Common.Enums;
using OMS.View.Core.Controls.Dialog;
using System.Windows;

namespace OMS.UserControls.Orders.SaleOrder.Dialogs;

public partial class ChangePriceLevelModeControl : BaseDialogContent<PriceLevelType>
{
    #region Methods

    #region Public

    public ChangePriceLevelModeControl()
    {
        InitializeComponent();
    }

    public override void Initialize(PriceLevelType mode)
    {
        // Set initial state based on current mode
        if (mode == PriceLevelType.PriceLevelB)
        {
            RadioButtonLevelB.IsChecked = true;
        }
        else if (mode == PriceLevelType.PriceLevelC)
        {
            RadioButtonLevelC.IsChecked = true;
        }
        else if (mode == PriceLevelType.PriceLevelCustom)
        {
            RadioButtonCustomPrice.IsChecked = true;
        }
        else
        {
            // Any value other than B, C or Custom, including PriceLevelA itself, falls back to
            // checking LevelA.
            RadioButtonLevelA.IsChecked = true;
        }

        // Wire up button events
        SaveButton.Click += SaveButton_Click;
        CancelButton.Click += CancelButton_Click;
    }

    public override Task InitializeAsync(PriceLevelType param)
    {
        Initialize(param);

        // This override does not call base.InitializeAsync; it finishes synchronously once
        // Initialize has run.
        return Task.CompletedTask;
    }
    #endregion

    #region Private

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        DialogContainer.SetResult(null);
    }

    private void SaveButton_Click(object sender, RoutedEventArgs e)
    {
        // Determine selected mode
        PriceLevelType selectedMode = PriceLevelType.PriceLevelA;

        // PriceLevelA is the default result: if LevelA is checked, or no radio button is checked,
        // none of these branches match and A is returned.
        if (RadioButtonLevelB.IsChecked == true)
            selectedMode = PriceLevelType.PriceLevelB;
        else if (RadioButtonLevelC.IsChecked == true)
            selectedMode = PriceLevelType.PriceLevelC;
        else if (RadioButtonCustomPrice.IsChecked == true)
            selectedMode = PriceLevelType.PriceLevelCustom;

        DialogContainer.SetResult(selectedMode);
    }

    #endregion
    #endregion
}
