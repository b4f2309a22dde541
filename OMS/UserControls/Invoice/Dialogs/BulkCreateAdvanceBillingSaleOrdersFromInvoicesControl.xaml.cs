/*
 * Code-behind for a child control based on BaseChildControl, whose constructor does nothing except
 * load the XAML markup through InitializeComponent and build its visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.Domain;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Invoice.Dialogs;

namespace OMS.UserControls.Invoice.Dialogs;

/// <summary>
/// Interaction logic for BulkCreateAdvanceBillingSaleOrdersFromInvoicesControl.xaml
/// </summary>
public partial class BulkCreateAdvanceBillingSaleOrdersFromInvoicesControl : BaseChildControl
{
    public BulkCreateAdvanceBillingSaleOrdersFromInvoicesControl()
    {
        InitializeComponent();
    }
}
