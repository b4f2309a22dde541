/*
 * Dialog content for a voucher payment that binds itself straight to the payment view model it is
 * given. Both the sync and async initializers run the base step, then make that view model the
 * DataContext.
 */
using System.Threading.Tasks;
using System.Windows.Controls;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Payments.Interfaces;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs
{
    /// <summary>
    /// Interaction logic for PosVoucherPaymentDialog.xaml
    /// </summary>
    public partial class PosVoucherPaymentDialog : BaseDialogContent<IPaymentViewModel>
    {
        public PosVoucherPaymentDialog()
        {
            InitializeComponent();
        }

        public override void Initialize(IPaymentViewModel viewModel)
        {
            // DataContext is set after the base call, so whatever the base leaves there is
            // replaced by the payment view model.
            base.Initialize(viewModel);
            DataContext = viewModel;
        }

        public override async Task InitializeAsync(IPaymentViewModel viewModel)
        {
            await base.InitializeAsync(viewModel);
            DataContext = viewModel;
        }
    }
}
