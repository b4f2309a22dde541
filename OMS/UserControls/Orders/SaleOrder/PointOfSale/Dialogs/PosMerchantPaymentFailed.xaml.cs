/*
 * Code-behind for a dialog that tells the user a payment did not go through and asks for one of
 * two answers. Initialization picks the text to show from the input model. The two button handlers
 * close the dialog through DialogContainer.SetResult with false or true. Escape is swallowed, so
 * the user must answer with a button.
 */
using OMS.View.Core.Controls.Dialog;
using System.Windows;
using System.Windows.Input;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

public partial class PosMerchantPaymentFailed : BaseDialogContent<PosMerchantPaymentFailedInputModel>
{
    public PosMerchantPaymentFailed()
    {
        InitializeComponent();
    }

    public override void Initialize(PosMerchantPaymentFailedInputModel param)
    {
        // When IsUserCancelled is true, fixed cancellation text replaces whatever Message holds.
        if (param.IsUserCancelled is false)
        {
            MessageTb.Text = param.Message;
        }
        else
        {
            MessageTb.Text = "Transaction canceled.";
        }

    }
    /// <summary>
    /// The async path simply runs the synchronous one and returns a task that has already
    /// completed.
    /// </summary>
    public override Task InitializeAsync(PosMerchantPaymentFailedInputModel param)
    {
        Initialize(param);
        return Task.CompletedTask;
    }

    private void NewOrderClick(object sender, RoutedEventArgs e)
    {
        // A result of false goes with the new-order button and true with the continue button, so
        // callers branch on that bool.
        DialogContainer.SetResult(false);
    }

    private void ContinueWithOrder(object sender, RoutedEventArgs e)
    {
        DialogContainer.SetResult(true);
    }

    public override void HandleKeys(object sender, KeyEventArgs e)
    {
        var pressedKey = e.Key;
        switch (pressedKey)
        {
            // Escape is marked handled and returns before base.HandleKeys, so it has no effect.
            // Every other key falls through to the base handling.
            case Key.Escape:
                e.Handled = true;
                return;
            default:
                base.HandleKeys(sender, e);
                break;
        }
    }
}

/// <summary>
/// Input for the failure dialog. Message is displayed only when IsUserCancelled is false.
/// </summary>
public class PosMerchantPaymentFailedInputModel
{
    public string Message { get; set; }
    public bool IsUserCancelled { get; set; }
}
