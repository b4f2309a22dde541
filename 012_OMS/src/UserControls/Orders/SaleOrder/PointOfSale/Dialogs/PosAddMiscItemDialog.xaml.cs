using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

/// <summary>
/// Interaction logic for PosAddMiscItemDialog.xaml
/// </summary>
public partial class PosAddMiscItemDialog : BaseDialogContent<string>
{
    public PosAddMiscItemDialog()
    {
        InitializeComponent();
        DataContext = DependencyLocatorBase.Initialize<PointOfSaleAddMiscItemDialogViewModel>();
    }

    /// <summary>
    /// The parameter is the barcode or name that was searched for; the misc line records it.
    /// </summary>
    public override System.Threading.Tasks.Task InitializeAsync(string param)
    {
        var viewModel = GetViewModel<PointOfSaleAddMiscItemDialogViewModel>();
        if (viewModel?.Model != null)
        {
            viewModel.Model.Barcode = param;
        }

        return System.Threading.Tasks.Task.CompletedTask;
    }
}
