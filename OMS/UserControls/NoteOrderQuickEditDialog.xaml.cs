/*
 * Dialog content that moves keyboard focus to the note text box once the dialog has loaded.
 */
using System.Windows;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls;

public partial class NoteOrderQuickEditDialog : BaseDialogContent<object>
{
    public NoteOrderQuickEditDialog()
    {
        InitializeComponent();
        this.Loaded += OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        NoteTbx.Focus();
    }
}
