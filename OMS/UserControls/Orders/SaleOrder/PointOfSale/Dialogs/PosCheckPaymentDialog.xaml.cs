/*
 * Dialog content whose markup binds to the payment view model it is given, through either the
 * synchronous or the async path.
 */
using System.Windows;
using System.Windows.Controls;

using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Payments.Interfaces;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

public partial class PosCheckPaymentDialog : BaseDialogContent<IPaymentViewModel>
{
    public PosCheckPaymentDialog()
    {
        InitializeComponent();
    }
    
    public override void Initialize(IPaymentViewModel viewModel)
    {
        base.Initialize(viewModel);
        // Set after the base call so it replaces anything the base assigned; passing null leaves
        // the bindings without a source.
        DataContext = viewModel;
    }

    public override async Task InitializeAsync(IPaymentViewModel viewModel)
    {
        await base.InitializeAsync(viewModel);
        DataContext = viewModel;
    }
}
