/*
 * Code-behind for a payment dialog that makes the passed view model its DataContext after base
 * initialization, on both the sync and async paths. When loaded, it focuses the payment amount box
 * so the amount can be typed at once.
 */
using System.Windows;
using System.Windows.Controls;

using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Payments.Interfaces;

using DevExpress.Xpf.Editors;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

public partial class PosOnAccountPaymentDialog : BaseDialogContent<IPaymentViewModel>
{
    public PosOnAccountPaymentDialog()
    {
        InitializeComponent();
        Loaded += OnLoaded;
    }

    public override void Initialize(IPaymentViewModel viewModel)
    {
        base.Initialize(viewModel);
        // The assignment comes after the base call, so the passed view model ends up as the
        // DataContext.
        DataContext = viewModel;
    }

    public override async Task InitializeAsync(IPaymentViewModel viewModel)
    {
        await base.InitializeAsync(viewModel);
        DataContext = viewModel;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // Focus is attempted in Loaded, when the box is already part of the dialog's element tree.
        PaymentAmountTbx.Focus();
    }
}
