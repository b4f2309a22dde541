/*
 * Code-behind for the pay-on-account dialog: it handles keyboard shortcuts on the payment-type
 * list and wires each listed type's amount text to a running total. Initialize and InitializeAsync
 * both subscribe to the list's container-generation status. Once the item containers are
 * generated, the handler binds each amount and focuses the first item, then unsubscribes.
 * Ctrl+Enter opens the payment-part dialog for the selected type. Plain Enter opens it the first
 * time and saves the dialog on every later press.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OMS.Domain.Models.SaleOrders.PointOfSale;
using OMS.View.Core.Extensions;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs
{
    public partial class PosPayOnAccountDialog
    {
        /// <summary>
        /// Cleared by the first plain Enter that opens the payment-part dialog and not set again in
        /// this class, so every later plain Enter saves.
        /// </summary>
        private bool _isFirstEnterPress = true;
        public PosPayOnAccountDialog()
        {
            InitializeComponent();
        }

        public override void Initialize(object param)
        {
            base.Initialize(param);
            // The handler runs once containers exist, because item text blocks and containers
            // cannot be found before generation finishes.
            PaymentTypes.ItemContainerGenerator.StatusChanged += ItemContainerGeneratorOnStatusChanged;
        }

        public override async Task InitializeAsync(object param)
        {
            await base.InitializeAsync(param);
            PaymentTypes.ItemContainerGenerator.StatusChanged += ItemContainerGeneratorOnStatusChanged;
        }
        
        public override void HandleKeys(object sender, KeyEventArgs e)
        {
            // Ctrl+Enter never changes _isFirstEnterPress and always returns, so the plain-Enter
            // branch below is not reached even when nothing is selected.
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Enter)
            {
                if (PaymentTypes.SelectedItem is PosPaymentTypeModel selectedPaymentType)
                {
                    // Types disabled by the customer or by a discount campaign are ignored, and
                    // the key is left unhandled.
                    if (DataContext is PointOfSalePayOnAccountDialogViewModel viewModel
                        && selectedPaymentType.IsDisabledByCustomer == false
                        && selectedPaymentType.IsDisabledByDiscountCampaign == false)
                    {
                        viewModel.ShowPaymentPartDialogCommand.Execute(selectedPaymentType.Type);
                        e.Handled = true;
                    }
                }

                return;
            }
            
            if (e.Key == Key.Enter)
            {
                if (DataContext is PointOfSalePayOnAccountDialogViewModel viewModel)
                {
                    if (PaymentTypes.SelectedItem is PosPaymentTypeModel selectedPaymentType
                        && selectedPaymentType.IsDisabledByCustomer == false
                        && selectedPaymentType.IsDisabledByDiscountCampaign == false)
                    {
                        // First press opens the part dialog for the selected type; any later press
                        // runs the save command with this dialog as its parameter.
                        if (_isFirstEnterPress)
                        {
                            viewModel.ShowPaymentPartDialogCommand.Execute(selectedPaymentType.Type);
                            _isFirstEnterPress = false;
                        }
                        else
                        {
                            viewModel.SaveDialogCommand.Execute(this);
                        }
                        e.Handled = true;
                    }
                }
            }
        }
        
        private void ItemContainerGeneratorOnStatusChanged(object sender, EventArgs e)
        {
            // Other generator statuses are ignored; the work waits for ContainersGenerated.
            if (PaymentTypes.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                foreach (var child in PaymentTypes.FindVisualChildren<ListBoxItem>())
                {
                    // Items whose template has no TextBlock named AmountTextBlock, or whose data
                    // is not a PosPaymentTypeModel, are skipped.
                    var amountTextBlock = child.FindVisualChildren<TextBlock>().FirstOrDefault(x => x.Name == "AmountTextBlock");
                    var model = child.DataContext as PosPaymentTypeModel;
                    
                    if (amountTextBlock is not null && model is not null)
                    {
                        // Types other than Cash, Check and CreditCard keep the empty path and get
                        // no binding.
                        var pathTemplate = string.Empty;
                        switch (model.Type)
                        {
                            case PaymentType.Cash:
                                pathTemplate = "PaymentPanel.PaymentViewModel.TotalCash";
                                break;
                            case PaymentType.Check:
                                pathTemplate = "PaymentPanel.PaymentViewModel.TotalCheck";
                                break;
                            case PaymentType.CreditCard:
                                pathTemplate = "PaymentPanel.PaymentViewModel.TotalCard";
                                break;
                        }

                        if (!string.IsNullOrEmpty(pathTemplate))
                        {
                            // One-way binding to a total on the dialog's own DataContext, shown
                            // with the currency string format.
                            var binding = new System.Windows.Data.Binding
                            {
                                Path = new PropertyPath(pathTemplate),
                                Source = DataContext,
                                Mode = System.Windows.Data.BindingMode.OneWay,
                                UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged,
                                StringFormat = RoundConstants.TotalWithCurrencySymbolStringFormat
                            };

                            amountTextBlock.SetBinding(TextBlock.TextProperty, binding);
                        }
                    }
                }
                // Selects and focuses the first item; ContainerFromIndex can return null, hence
                // the conditional call.
                PaymentTypes.Focus();
                PaymentTypes.SelectedIndex = 0;
                ((ListBoxItem)PaymentTypes.ItemContainerGenerator.ContainerFromIndex(0))?.Focus();
                // Unsubscribing makes the binding and focus steps run once per subscription.
                PaymentTypes.ItemContainerGenerator.StatusChanged -= ItemContainerGeneratorOnStatusChanged;
            }
        }
    }
}
