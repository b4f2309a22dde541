/*
 * Dialog content that asks how a customer's price-level change should be applied. Initialize
 * labels the first option with the old and new levels and wires the OK and Cancel buttons. OK maps
 * the checked radio button to an UpdateCustomerPriceType and passes it to the dialog container as
 * the result. Cancel passes null instead, so callers can tell cancelling apart from an OK that
 * carries None.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using OMS.Shared.Common.Enums.Customer;
using OMS.View.Core;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Customer.CustomerEditViewModel.DialogModels;

namespace OMS.UserControls.Customer.Dialogs
{
    public partial class ChangeCustomerPriceLevelDialogControl : BaseDialogContent<ChangeCustomerPriceLevelInputParam>
    {
        #region Constants

        /// <summary>
        /// With old level 2 and new level 3 the label reads "Update only from 2 to 3".
        /// </summary>
        private const string UpdatePricesStringFormat = "Update only from {0} to {1}";

        #endregion Constants

        public ChangeCustomerPriceLevelDialogControl()
        {
            this.InitializeComponent();
        }

        public override void Initialize(ChangeCustomerPriceLevelInputParam param)
        {
            this.UpdatePricesRadioButton.Content = string.Format(UpdatePricesStringFormat, param.OldPriceLevel, param.NewPriceLevel);
            // Handlers are attached here rather than in the constructor, so the buttons do nothing
            // until Initialize runs.
            this.OkButton.Click += this.OkButtonOnClick;
            this.CancelButton.Click += this.CancelButtonOnClick;
        }

        public override Task InitializeAsync(ChangeCustomerPriceLevelInputParam param)
        {
            // The async path does the same synchronous setup and finishes at once.
            this.Initialize(param);
            return Task.CompletedTask;
        }

        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OkButtonOnClick(object sender, RoutedEventArgs e) {
            // Stays None when neither option is checked.
            UpdateCustomerPriceType updateType = UpdateCustomerPriceType.None;
            // This option is tested first, so it takes priority if both report checked.
            if (this.UpdatePricesRadioButton.IsChecked!.Value)
            {
                updateType = UpdateCustomerPriceType.UpdatePriceNotOverride;
            }
            else if (this.UpdateAllRadioButton.IsChecked!.Value)
            {
                updateType = UpdateCustomerPriceType.UpdatePriceOverride;
            }

            // Setting the result hands the chosen update type back to whoever opened the dialog.
            this.DialogContainer.SetResult(new ChangeCustomerPriceLevelOutputParam()
            {
                UpdatePriceType = updateType,
            });
        }

        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void CancelButtonOnClick(object sender, RoutedEventArgs e) {
            // A null result signals cancellation.
            this.DialogContainer.SetResult(null);
        }
    }
}
