using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Payments.SaleOrderPayments;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

/// <summary>
/// Interaction logic for PosChargePaymentDialog.xaml
/// </summary>
public partial class PosChargePaymentDialog : BaseDialogContent<object>
{
    public PosChargePaymentDialog()
    {
        InitializeComponent();
        DataContext = DependencyLocatorBase.DependencyContainer.Resolve<PosChargePaymentDialogViewModel>();
    }

    /// <summary>
    /// The charge input comes from the view params, so the parameter is not used.
    /// </summary>
    public override void Initialize(object param)
    {
        GetViewModel<PosChargePaymentDialogViewModel>().Init();
    }

    public override System.Threading.Tasks.Task InitializeAsync(object param)
    {
        Initialize(param);

        return System.Threading.Tasks.Task.CompletedTask;
    }
}
