/*
 * Backs the purchase-order edit screen: the guards that decide whether it can save-and-receive or
 * create a sale order, the grid-column visibility predicates, field validators, dialog launchers,
 * totals set-up for the transaction panel, and the close flow. Most column predicates combine an
 * order-state flag with a setting read from
 * _formBuilderSettingsManager.FormBuilderSettingsViewModel, and the delivery totals reuse some of
 * those same predicates. Closing runs CloseOrder, then EscapeHandle, then
 * CheckChangedAndQuickSave, which can call DraftSaveAsync and SaveInternal before the window is
 * closed through NavigationManager.
 */
using MireDex.Client.Commands;
using NLog;
using OMS.Controls.NoteOrder;
using OMS.Domain.Base;
using OMS.Domain.Models;
using OMS.Domain.Models.Address;
using OMS.Domain.Models.Dimension;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.UnitOfMeasure;
using OMS.Domain.Models.Vendor;
using OMS.Resources;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Utils;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Settings.FormBuilder;
using OMS.ViewModels.TransactionPanel;
using OMS.ViewModels.Vendor.DetailedPanels;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using OMS.Quoting;
using OMS.Quoting.Models;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Helpers;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.PurchaseOrder.ProfitAndLoss;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Base;
using OMS.CashRegister;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Item;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>, IAddVendorItemsViewModel,
        IContainsMarkerDetailedPanel, IInvoiceDetailedPanelParent, IHandleEscOrder, IAskAndQuickSaveViewModel<PurchaseOrderModel>
    {
        #region commands

        /// <summary>
        /// Exposes a command that switches the editor to the order-items tab by setting
        /// SelectedTabMenu; it has no other side effects.
        /// </summary>
        public DelegateCommand GoToItemsTabCommand
        {
            get
            {
                return GetCommand(() => GoToItemsTabCommand, () =>
                {
                    SelectedTabMenu = PurchaseOrderEditTabMenu.OrderItems;
                }, null);
            }
        }

        /// <summary>
        /// Exposes a command that runs AttachFiles.
        /// </summary>
        public DelegateCommand AttachFilesCommand
        {
            get
            {
                return GetCommand(() => AttachFilesCommand, AttachFiles, null);
            }
        }

        #endregion

        /// <summary>
        /// Checks in order: no item collection means false, then any error in custom dictionaries
        /// or custom fields means false, and finally the base save check, no posted transactions
        /// and no expense errors must all hold. A null CustomDictionaries or CustomFields
        /// collection is skipped, not treated as an error.
        /// </summary>
        private bool CanSaveAndReceiptOrder(BaseChildControl window)
        {
            if (OrderItems == null)
            {
                return false;
            }

            // An item counts as having a transaction when its SLTCount is above zero; for example,
            // items with counts 0 and 2 make this true and disable the action.
            var hasTransaction = OrderItems.Any(x => x.SLTCount > 0);

            if(CustomDictionaries != null)
            {
                if (CustomDictionaries.Any(x => x.HasErrors))
                {
                    return false;
                }
            }

            if(CustomFields != null)
            {
                if (CustomFields.Any(x => x.HasErrors))
                {
                    return false;
                }
            }


            return base.CanSave(window) && !hasTransaction && !HasExpensesErrors();
        }

        /// <summary>
        /// Looser than CanSaveAndReceiptOrder: it ignores SLTCount and custom-field errors, but it
        /// requires CanCreateSaleOrderFromPo.
        /// </summary>
        private bool CanCreateSaleOrder(BaseChildControl window)
        {
            if (OrderItems == null)
            {
                return false;
            }

            return base.CanSave(window) && CanCreateSaleOrderFromPo && !HasExpensesErrors();
        }

        /// <summary>
        /// Each column predicate like this one needs its order flag and the form-builder
        /// DisplayOnUi setting; comparing with == true turns a missing PurchaseOrder section or
        /// field into false, so absent settings hide the column.
        /// </summary>
        private bool ShowAreaColumn()
        {
            return ShowArea && _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.Area?.DisplayOnUi == true;
        }

        private bool ShowBrandColumn()
        {
            return UseBrands && _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.ItemBrand?.DisplayOnUi == true;
        }

        private bool ShowCategoryColumn()
        {
            return UseCategories && _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.ItemCategory?.DisplayOnUi == true;
        }

        /// <summary>
        /// Original quantity is shown for every status except Draft, while actual quantity below is
        /// shown only for Closed.
        /// </summary>
        private bool ShowOriginalQtyColumn()
        {
            return PurchaseOrderStatus != PurchaseOrderStatus.Draft && _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.ItemOriginalQty?.DisplayOnUi == true;
        }

        private bool ShowActualQtyColumn()
        {
            return PurchaseOrderStatus == PurchaseOrderStatus.Closed && _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.ItemActualQty?.DisplayOnUi == true;
        }

        /// <summary>
        /// Unlike the other predicates, this one ignores form-builder settings and depends only on
        /// UseCartons.
        /// </summary>
        private bool ShowCartonsColumn()
        {
            return UseCartons;
        }

        private bool ShowUnitPerCaseColumn()
        {
            // These item-level settings use a multi-select list: the column appears only when
            // cartons are on and DisplaySelectorType.PurchaseOrder is among the selected options;
            // a null at any step gives false.
            var show = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.PurchaseOrder) == true;

            return UseCartons && show;
        }

        private bool ShowNumOfCasesColumn()
        {
            var show = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.PurchaseOrder) == true;

            return UseCartons && show;
        }

        private bool ShowCasePerPalletColumn()
        {
            var show = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CasePerPallet?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.PurchaseOrder) == true;

            return UseCartons && show;
        }

        private bool ShowNumOfPalletsColumn()
        {
            var show = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfPallets?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.PurchaseOrder) == true;

            return UseCartons && show;
        }

        private bool ShowReceiveQtyColumn()
        {
            return ShowReceiveQty && _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.ItemReceivedQty?.DisplayOnUi == true;
        }

        private bool ShowReturnQtyColumn()
        {
            return ShowReturnQty && _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.ItemReturnQty?.DisplayOnUi == true;
        }

        private bool ShowShippedQtyColumn()
        {
            return IsDropShip && _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.ItemShippedQty?.DisplayOnUi == true;
        }

        private bool ShowStatusColumn()
        {
            // Uses IsDraft rather than comparing PurchaseOrderStatus, so it follows whatever that
            // property reports.
            return !IsDraft && _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.ItemStatus?.DisplayOnUi == true;
        }

        private bool ShowUomColumn()
        {
            return HasUom && _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.ItemUnitOfMeasure?.DisplayOnUi == true;
        }

        private bool ShowLandedCostColumn()
        {
            return LandedCostWasAdded && _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.ItemLandedCost?.DisplayOnUi == true;
        }

        private bool ShowChannelColumn()
        {
            return CanShowChannels && _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.ItemChannel?.DisplayOnUi == true;
        }

        /// <summary>
        /// The CBM column and the total CBM info depend only on form-builder settings, with no
        /// order-state condition.
        /// </summary>
        private bool ShowCBMColumn()
        {
            return _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.ItemCBM?.DisplayOnUi == true;
        }

        private bool ShowTotalCBMInfo()
        {
            return _formBuilderSettingsManager.FormBuilderSettingsViewModel.PurchaseOrder?.TotalCBM?.DisplayOnUi == true;
        }

        #region save order address


        private bool ValidateShippingAddress()
        {
            // Delegates to the address manager, which validates against
            // AddressValidationSettingsRule.
            return _addressManager.ValidateAddress(AddressValidationSettingsRule, OrderShippingAddress);
        }

        #endregion save order address

        /// <summary>
        /// Passes if a payment term object is selected or a term name from settings is stored;
        /// otherwise it passes only when RequirePoTerm is false. For example, no term and an empty
        /// name with RequirePoTerm true fails.
        /// </summary>
        private bool ValidatePaymentTerm()
        {
            // check new selected payment term
            if (PaymentTerm is not null)
            {
                return true;
            }

            // check OrderPaymentTermSettingsName field
            if (!string.IsNullOrEmpty(OrderPaymentTermSettingsName))
            {
                return true;
            }

            return !RequirePoTerm;
        }

        private void OpenChannelInfo(PurchaseOrderItemViewModel model)
        {
            // Takes the text of the first description flagged ShowAsDefault; if none is flagged
            // the panel still opens, with a null description.
            var defaultDescription = model.Descriptions
                .FirstOrDefault(x => x.ShowAsDefault)
                ?.Text;

            ItemChannelInfoDetailedPanel.Show(new ItemChannelInfoDetailedPanelModel
            {
                Id = model.Model.ItemId,
                Description = defaultDescription
            });
        }

        private void OpenNotesDialog()
        {
            // Opens the note editor with tags and descriptions hidden and an empty tag list;
            // NotesCount is raised afterwards because the dialog can change Notes without the
            // count binding noticing.
            new EditNoteCommand().Execute(new EditNoteModel
            {
                Notes = Notes,
                Description = null,
                BusinessObjectType = BusinessObjectType,
                ShowTags = false,
                ShowDescriptions = false,
                Tags = new ObservableCollection<TagModel>()
            });

            RaisePropertyChanged(nameof(NotesCount));
        }

        private void OpenRelatedOrder(INameModel model)
        {
            // A missing model or id does nothing, so rows without a linked transaction can't open
            // one.
            if (model is null || model.Id is null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }

        #region transaction info / totals

        /// <summary>
        /// Does nothing when the user may not see item amounts. Otherwise it replaces any previous
        /// grand-total view model with a newly resolved one, fills it from the profit-and-loss
        /// totals only for a saved order (one with Id), and then refreshes totals. A new order
        /// keeps the resolved model's own values.
        /// </summary>
        private async Task InitGrandTotal()
        {
            if (!CanViewItemAmountColumn)
            {
                return;
            }

            TransactionPanel.TransactionTransactionsInfo.GrandTotal = DependencyLocatorBase.DependencyContainer.Resolve<TransactionGrandTotalViewModel>();

            if (Id.HasValue)
            {
                var result = await _reportDataSourceService.LoadPurchaseOrderProfitAndLossTotalsAsync(
                    new PurchaseOrderProfitAndLossFilter
                    {
                        PurchaseOrderId = Id.Value
                    });

                TransactionPanel.TransactionTransactionsInfo.GrandTotal.TotalSo = result.TotalSalePrice;
                TransactionPanel.TransactionTransactionsInfo.GrandTotal.TotalProfit = result.TotalGrossMargin;
                TransactionPanel.TransactionTransactionsInfo.GrandTotal.TotalProfitPercent = result.GrossMarginPercent;
                TransactionPanel.TransactionTransactionsInfo.GrandTotal.TotalCostForItemsOnSo = result.TotalCostForItemsOnSo;
                // The landed-cost total from the report feeds the expense-for-items-on-sale-order
                // figure.
                TransactionPanel.TransactionTransactionsInfo.GrandTotal.TotalExpenseForItemsOnSo = result.TotalLandedCost;
            }

            UpdateTotal();
        }

        /// <summary>
        /// Update delivery totals qty, num of cases/pallets and CBM info.
        /// </summary>
        private async Task InitDeliveryTotals()
        {
            // Skips silently when the panel or its delivery totals are not there.
            if (TransactionPanel?.DeliveryTotals == null)
            {
                return;
            }

            TransactionPanel.ShowDeliveryTotals = true;

            // Reuses the column predicates, so total cases, total pallets and total CBM appear
            // under the same conditions as the matching grid columns; the flags are set before
            // Initialize is awaited, and totals refresh after it.
            TransactionPanel.DeliveryTotals.ShowTotalCases = ShowNumOfCasesColumn();
            TransactionPanel.DeliveryTotals.ShowTotalPallets = ShowNumOfPalletsColumn();
            TransactionPanel.DeliveryTotals.ShowTotalCBM = ShowTotalCBMInfo();

            await TransactionPanel.DeliveryTotals.Initialize();

            UpdateTotal();
        }

        #endregion transaction info / totals

        #region brands

        private bool ValidateBrands()
        {
            // A null or empty brand selection is invalid; any single selected brand is enough.
            if (SelectedBrands == null || SelectedBrands.Count == 0)
            {
                return false;
            }

            return true;
        }

        #endregion brands

        #region expenses

        private bool HasExpensesErrors()
        {
            // Placeholder rows (IsEmptyItem) are ignored, so a blank entry row with errors does
            // not block saving.
            return Expenses.Any(x => !x.IsEmptyItem && x.HasErrors);
        }

        #endregion expenses

        private void AddNewLabel(string name)
        {
            // The label dialog reads these view parameters: a null Id with the typed name as the
            // search text, so it opens as a new label prefilled with the name.
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;

            var result = _navigationExplorer.ShowLabelEditDialog().GetOutputResult<LabelDto>();

            // Only a returned, active label is added; it is copied with just Id and Name and put
            // first so it shows at the top of the list.
            if (result != null && result.IsInactive == false)
            {
                var newLabel = new LabelDto
                {
                    Id = result.Id,
                    Name = result.Name
                };

                Labels.Insert(0, newLabel);
            }
        }

        #region escape handle

        /// <summary>
        /// IHandleEscOrder interface method
        /// </summary>
        public bool EscapeHandle()
        {
            // Escape first closes the attachments panel and reports it as handled so the caller
            // stops there; with the panel closed nothing is handled.
            if (AttachFilesList.IsVisiblePanel)
            {
                AttachFilesList.IsVisiblePanel = false;

                return true;
            }

            return false;
        }

        #endregion escape handle

        #region IAskAndQuickSaveViewModel

        /// <summary>
        /// Returns true when the caller may go on (close, print or email) and false to stop. An
        /// empty or blank message is replaced by the print/email prompt or the close prompt. Users
        /// without the role for the current status, and unchanged orders, go on without any prompt.
        /// Cancel stops, No goes on unsaved, and Yes validates and saves.
        /// </summary>
        public async Task<bool> CheckChangedAndQuickSave(string message = null, bool isPrintingOrEmailing = false)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                message = isPrintingOrEmailing
                    ? Dictionary.m_DoYouWantToSaveOrderBeforePrintingEmailing
                    : Dictionary.m_DoYouWantToSaveSaleOrderBeforeClosing;
            }

            // A draft needs CanEditInboundShippingStatus and any other status needs
            // CanEditOutboundShippingStatus; a user without the matching role is never asked and
            // nothing is saved.
            if (!_securityManager.CurrentUser.Roles.Contains(UserRoles.CanEditInboundShippingStatus) &&
                PurchaseOrderStatus == PurchaseOrderStatus.Draft)
            {
                return true;
            }

            if (!_securityManager.CurrentUser.Roles.Contains(UserRoles.CanEditOutboundShippingStatus) &&
                PurchaseOrderStatus != PurchaseOrderStatus.Draft)
            {
                return true;
            }

            if (!IsChanged)
            {
                return true;
            }

            var result = _messageDialog.Show(message, MessageType.Question, MessageBoxButton.YesNoCancel);
            if (result == MessageBoxResult.Cancel)
            {
                return false;
            }

            if (result == MessageBoxResult.No)
            {
                return true;
            }

            // A missing vendor or failing CanSave shows a warning and returns false, so the window
            // stays open with the edits.
            if (SelectedVendor == null)
            {
                _messageDialog.Show(Dictionary.VendorFieldIsRequired, MessageType.Warning);

                return false;
            }

            if (!CanSave(null))
            {
                _messageDialog.Show(Dictionary.m_InvalidModel, MessageType.Warning);

                return false;
            }

            // A draft is first saved with DraftSaveAsync, then still goes through SaveInternal
            // like any other status.
            if (PurchaseOrderStatus == PurchaseOrderStatus.Draft)
            {
                await DraftSaveAsync(null, true);
            }

            var saveSucceeded = await SaveInternal(false, false, true, ActionsManagerNextAction.Open);
            // IsChanged is cleared only after a successful save, so a failed save makes later
            // checks ask again.
            if (saveSucceeded)
            {
                IsChanged = false;

                return true;
            }

            return false;
        }

        #endregion IAskAndQuickSaveViewModel

        #region close order

        /// <summary>
        /// Returns true only when the window was closed. No vendor and only empty item rows (or no
        /// rows at all, since All is true on an empty set) close at once without asking. When
        /// handleEscape is set and EscapeHandle closed a panel, the window stays open. Otherwise
        /// CheckChangedAndQuickSave decides, and a false result keeps the window open.
        /// </summary>
        public async Task<bool> CloseOrder(IBaseChildControl window, bool handleEscape)
        {
            if (OrderItems.All(x => x.IsEmptyItem) && SelectedVendor == null)
            {
                NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = true });

                return true;
            }

            if (handleEscape)
            {
                var wasHandled = EscapeHandle();

                if (wasHandled)
                {
                    return false;
                }
            }

            if (!await CheckChangedAndQuickSave())
            {
                return false;
            }

            NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = true });

            return true;
        }

        #endregion close order

        #region validation
        /// <summary>
        /// When the company setting is off this returns false without asking; otherwise it asks,
        /// and only a Yes answer returns true.
        /// </summary>
        private bool CheckAssignVendorItems(CompanySettingsDto settings)
        {
            if (!settings.ShowMessageToLinkItemsToVendor)
            {
                return false;
            }

            var result = _messageDialog.Show(Dictionary.m_youWantToAssignItemsToVendor, MessageType.Question, MessageBoxButton.YesNo);

            return result == MessageBoxResult.Yes;
        }
        #endregion validation
        #region sorting logic


        #endregion sorting logic
    }
}
