/*
 * Dialog content that takes a numeric id and has the simple work order job edit view model load
 * the job with that id.
 */
using System.Threading.Tasks;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.SaleOrder.SimpleWorkOrder;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.SimpleWorkOrder;

/// <summary>
/// Interaction logic for SimpleWorkOrderJobEditControl.xaml
/// </summary>
public partial class SimpleWorkOrderJobEditControl : BaseDialogContent<long>
{
    public SimpleWorkOrderJobEditControl()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The id is passed straight to InitById; only the view model is initialized here, and the base
    /// implementation is not invoked.
    /// </summary>
    public override async Task InitializeAsync(long param)
    {
        var vm = this.GetViewModel<SimpleWorkOrderJobEditViewModel>();
        await vm.InitById(param);
    }
}
