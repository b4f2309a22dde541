/*
 * Shows the string passed to InitializeAsync in a text box, copies it to the clipboard on request,
 * and completes with true on OK.
 */
using System.Windows;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Dialogs;

public partial class PaymentLinkDialog : BaseDialogContent<string>
{
    public PaymentLinkDialog()
    {
        InitializeComponent();

        // Focus and selection wait for Loaded, because the box cannot take focus before it is
        // shown.
        LinkTb.Loaded += (sender, args) =>
        {
            LinkTb.Focus();
            LinkTb.SelectAll();
        };
    }

    public override Task InitializeAsync(string param)
    {
        // The text is set synchronously, so the returned task is already complete.
        LinkTb.Text = param;

        return Task.CompletedTask;
    }

    private void CopyButtonClick(object sender, RoutedEventArgs e)
    {
        Clipboard.SetText(LinkTb.Text);
    }

    private void OkButtonClick(object sender, RoutedEventArgs e)
    {
        DialogContainer.SetResult(true);
    }
}
