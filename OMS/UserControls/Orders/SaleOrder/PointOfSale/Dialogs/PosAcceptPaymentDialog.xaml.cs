using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

/// <summary>
/// Accept-payment dialog of the point of sale; its callers pass the order's payment panel, which
/// its view model takes.
/// </summary>
public partial class PosAcceptPaymentDialog : BaseDialogContent<IPaymentPanelViewModel>
{
    public PosAcceptPaymentDialog()
    {
        InitializeComponent();
    }

    public override void Initialize(IPaymentPanelViewModel viewModel)
    {
        base.Initialize(viewModel);
        GetViewModel<PointOfSaleAcceptPaymentDialogViewModel>()?.InitPaymentPanel(viewModel);
    }

    public override async Task InitializeAsync(IPaymentPanelViewModel viewModel)
    {
        await base.InitializeAsync(viewModel);
        GetViewModel<PointOfSaleAcceptPaymentDialogViewModel>()?.InitPaymentPanel(viewModel);
    }
}
