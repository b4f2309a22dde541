/*
 * Dialog code-behind, with an ExcelUploadObjectType result, that keeps a message and recentres its
 * parent window on the primary screen when resized.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Windows.Base;

namespace OMS.UserControls;

public partial class UploadFileDialogControl : BaseDialogContent<ExcelUploadObjectType>
{
    public UploadFileDialogControl()
    {
        InitializeComponent();
    }

    public string Message { get; set; }

    public override void SetMessage(string message)
    {
        Message = message;
    }

    private void UploadFileDialogControl_OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        // An unchanged size is skipped only when taller than 140, so a same-size event at 140 or
        // less still recentres.
        if ((e.PreviousSize == e.NewSize) && (e.NewSize.Height > 140))
        {
            return;
        }

        var width = SystemParameters.PrimaryScreenWidth;
        var height = SystemParameters.PrimaryScreenHeight;

        var window = (sender as UserControl)?.Parent as BaseWindow;
        if (window == null)
        {
            return;
        }

        // For a 1920-wide screen and 400-wide content, Left = (1920 - 400 - 18) / 2 = 751.
        window.Left = (width - e.NewSize.Width - 18) / 2;
        window.Top = (height - e.NewSize.Height - 70) / 2;
    }
}
