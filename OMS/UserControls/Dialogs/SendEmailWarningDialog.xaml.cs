/*
 * Shows a caller-supplied message and completes with MessageBoxResult.Yes on OK or
 * MessageBoxResult.Cancel on the negative button.
 */
using System.Windows;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Dialogs;

public partial class SendEmailWarningDialog : BaseDialogContent<MessageBoxButton>
{
    public SendEmailWarningDialog()
    {
        InitializeComponent();
    }

    public override void SetMessage(string message)
    {
        Message.Text = message;
    }

    private void OkButton_OnClick(object sender, RoutedEventArgs e)
    {
        DialogContainer.SetResult(MessageBoxResult.Yes);
    }

    /// <summary>
    /// The negative choice yields Cancel, not No.
    /// </summary>
    private void NegativeButton_OnClick(object sender, RoutedEventArgs e)
    {
        DialogContainer.SetResult(MessageBoxResult.Cancel);
    }
}
