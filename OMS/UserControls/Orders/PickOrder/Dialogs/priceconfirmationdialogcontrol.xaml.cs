/*
 * Dialog content that reports a choice made with one of two buttons as a
 * PriceConfirmationResultParam. Initialize, or InitializeAsync, which just calls it, sets the
 * PriceConfirmationInputParam as DataContext and attaches both button handlers. One handler passes
 * UseSubstitutePrice true to DialogContainer.SetResult, and the other passes false.
 */
using OMS.ViewModels.PickOrder.Edit.DetailedPanels.SubstituteItems.DialogModels;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using OMS.View.Core.Controls.Dialog;

namespace OMS.UserControls.Orders.PickOrder.Dialogs
{
    /// <summary>
    /// Interaction logic for PriceConfirmationDialogControl.xaml
    /// </summary>
    public partial class PriceConfirmationDialogControl : BaseDialogContent<PriceConfirmationInputParam>
    {
        public PriceConfirmationDialogControl()
        {
            InitializeComponent();
        }

        public override void Initialize(PriceConfirmationInputParam param)
        {
            // Making the input parameter the DataContext lets bindings in the XAML read its
            // values.
            DataContext = param;

            ChangeToNewPriceButton.Click += ChangeToNewPriceButtonOnClick;
            KeepCurrentPriceButton.Click += KeepCurrentPriceButtonOnClick;
        }

        public override Task InitializeAsync(PriceConfirmationInputParam param)
        {
            Initialize(param);
            // Setup is synchronous, so the async variant hands back an already completed task.
            return Task.CompletedTask;
        }

        private void ChangeToNewPriceButtonOnClick(object sender, RoutedEventArgs e)
        {
            DialogContainer.SetResult(new PriceConfirmationResultParam() { UseSubstitutePrice = true });
        }

        private void KeepCurrentPriceButtonOnClick(object sender, RoutedEventArgs e)
        {
            DialogContainer.SetResult(new PriceConfirmationResultParam() { UseSubstitutePrice = false });
        }
    }
}
