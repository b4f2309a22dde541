/*
 * Code-behind for a dialog driven by a payment view model. Both the synchronous and asynchronous
 * initialization paths run the base initialization first and then make the passed view model the
 * DataContext for the XAML bindings.
 */
using System.Windows;
using System.Windows.Controls;

using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Payments.Interfaces;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

public partial class PosGiftCardPaymentDialog : BaseDialogContent<IPaymentViewModel>
{
    public PosGiftCardPaymentDialog()
    {
        InitializeComponent();
    }
    
    public override void Initialize(IPaymentViewModel viewModel)
    {
        base.Initialize(viewModel);
        DataContext = viewModel;
    }

    public override async Task InitializeAsync(IPaymentViewModel viewModel)
    {
        await base.InitializeAsync(viewModel);
        DataContext = viewModel;
    }
}
