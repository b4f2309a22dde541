/*
 * Dialog content that builds its XAML view and, once loaded, puts keyboard focus in the search
 * box.
 */
using System.Windows;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core;

namespace OMS.UserControls.Dictionary.InventoryLocation.Dialogs;

public partial class InventoryLocationNotFoundDialog : BaseDialogContent<object>
{
    public InventoryLocationNotFoundDialog()
    {
        this.InitializeComponent();
        // Focus waits for Loaded because the search box cannot take focus until it is in the
        // visual tree.
        this.Loaded += this.InventoryLocationNotFoundDialog_Loaded;
    }

    private void InventoryLocationNotFoundDialog_Loaded(object sender, RoutedEventArgs e)
    {
        this.SearchTbx.Focus();
    }
}
