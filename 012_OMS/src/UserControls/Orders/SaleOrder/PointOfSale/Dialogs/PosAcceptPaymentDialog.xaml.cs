using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Payments.Interfaces;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

/// <summary>
/// Accept-payment dialog of the point of sale; its callers pass the order's payment panel.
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
        DataContext = viewModel;
    }

    public override async Task InitializeAsync(IPaymentPanelViewModel viewModel)
    {
        await base.InitializeAsync(viewModel);
        DataContext = viewModel;
    }
}
