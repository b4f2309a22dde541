/*
 * Code-behind for a notes dialog that focuses its note box on load and stops Enter in the box
 * wired to the KeyDown handler.
 */
using System.Windows;
using System.Windows.Input;

using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

public partial class PosNotesDialog : BaseDialogContent<object>
{
    public PosNotesDialog()
    {
        InitializeComponent();
        Loaded += OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        NoteTbx.Focus();
    }

    private void textBoxToSubmit_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter)
        {
            // Marking Enter as handled keeps later handlers of the same KeyDown event from acting
            // on it.
            e.Handled = true;
        }
    }
}
