/*
 * Dialog content that lets the user pick one reserve action and returns it through the dialog
 * container. Initialize attaches the Cancel and Continue handlers, so the buttons do nothing until
 * it has run; InitializeAsync only calls it synchronously and ignores the parameter. Continue
 * checks the option buttons in a fixed order and sends back the first checked one together with
 * the reason text, while Cancel sends back null.
 */
using OMS.Models.Shared.SaleOrder.ReserveInfo;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.SaleOrder.Edit.DialogModels.ReserveItemsActionManager;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.UserControls.Orders.SaleOrder.Dialogs
{
    /// <inheritdoc cref="ReserveItemsActionManagerControl"/>
    /// <summary>
    ///     Логика взаимодействия для ReserveItemsActionManagerControl.xaml
    /// </summary>
    public partial class ReserveItemsActionManagerControl : BaseDialogContent<object>
    {
        public ReserveItemsActionManagerControl()
        {
            InitializeComponent();
        }

        #region Overrides of BaseDialogContentControl

        public override void Initialize(object param)
        {
            CancelButton.Click += OnCancelButtonClick;
            ContinueButton.Click += OnContinueButtonClick;
        }

        public override Task InitializeAsync(object param)
        {
            Initialize(param);
            return Task.CompletedTask;
        }

        #endregion

        #region Event Handlers

        private void OnContinueButtonClick(object sender, RoutedEventArgs e)
        {
            // With nothing checked the result still carries DoNothing rather than being null, so
            // callers can tell it apart from a cancel.
            var selectedOption = ReserveItemAction.DoNothing;
            // The order settles overlaps: if, say, both CreateRequestButton and NewSOButton were
            // checked, CreateReorderRequest wins; a null IsChecked counts as unchecked.
            if (CreateRequestButton.IsChecked != null && CreateRequestButton.IsChecked.Value)
                selectedOption = ReserveItemAction.CreateReorderRequest;
            else if (DecreaseItemQtyButton.IsChecked != null && DecreaseItemQtyButton.IsChecked.Value)
                selectedOption = ReserveItemAction.DecreaseItemQty;
            else if (NewSOButton.IsChecked != null && NewSOButton.IsChecked.Value)
                selectedOption = ReserveItemAction.CreateNewSaleOrderForItem;
            else if (NewSOButtonAndCreatePoRequest.IsChecked != null && NewSOButtonAndCreatePoRequest.IsChecked.Value)
                selectedOption = ReserveItemAction.CreateNewSaleOrderAndPORequestForItem;

            DialogContainer.SetResult(new ReserveItemsActionManagerOutputModel
            {
                Action = selectedOption,
                Reason = ReasonTxtBox.Text,
            });
        }


        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            // A null result marks cancellation, distinct from a DoNothing choice.
            DialogContainer.SetResult(null);
        }

        #endregion
    }
}
