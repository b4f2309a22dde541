/*
 * Adds the company settings editor's lookup searches, label creation, a mobile partial-allocation
 * check, the customer order updates section and read-only item receipt flags. The paged searches
 * fetch one page from a service into a bindable collection, starting a new collection when Skip is
 * 0 and appending otherwise. In the order updates section, frequency choices and recipient rows
 * are turned into the model's Recipients list by RebuildCustomerOrderUpdatesRecipients. That
 * method runs after each add or remove, and each row's PropertyChanged also triggers it. The
 * remaining properties read straight from Model, and the commands bind UI actions to these
 * methods.
 */
using MireDex.Client.Commands;
using OMS.Attributes;
using OMS.Domain.Models.Filter;
using OMS.Helpers;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.Tag;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.User;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.ItemReceipt;
using OMS.Shared.Common.Enums.Label;
using OMS.Shared.Common.Enums.Notifications;
using OMS.Shared.Common.Enums.Payment;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Settings.Notifications;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text.Json;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

namespace OMS.ViewModels.Settings
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class CompanySettingsEditViewModel : EditViewModel<CompanySettingsDto>
    {
        #region SearchAutoApproveDropshipInvoicesEmailTemplates

        /// <summary>
        /// Runs a name search for custom email templates tied to invoices, narrowing the caller's
        /// name filter by order type and template type before calling the service. It returns
        /// whether the page held any template.
        /// </summary>
        async Task<bool> SearchAutoApproveDropshipInvoicesEmailTemplates(SearchFilterModel filter)
        {
            var filterModel = filter.GetNameFilter().GetFilter<EmailTemplateFilter>();
            filterModel.OrderTypes = new List<BusinessObjectType>() { BusinessObjectType.Invoice };
            filterModel.Type = EmailTemplateType.Custom;

            var models = await _emailTemplateService.Search(filterModel);

            // Skip here is read from the derived filter model. At 0 a fresh collection replaces
            // the old one, so results from an earlier search text are dropped. For later pages the
            // results are added to the end.
            if (filterModel.Skip == 0)
            {
                AutoApproveDropshipInvoicesEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(models);
            }
            else
            {
                AutoApproveDropshipInvoicesEmailTemplates.AddRange(models);
            }

            return models.Any();
        }

        #endregion

        #region SearchItemsByNameCommand

        /// <summary>
        /// Searches sellable items whose type is inventory, service or non-inventory, and only
        /// those flagged for replace-on-sync. The caller's search text, Skip and Take are passed
        /// through unchanged.
        /// </summary>
        async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
        {
            var models = new List<SellingItemModel>();

            var types = new List<ItemType>
            {
                ItemType.InventoryItem,
                ItemType.Service,
                ItemType.NonInventoryItem
            };

            // The search result is enumerated into a list once, so the Skip check and Any below
            // work on a materialized copy rather than calling the service again.
            var result = (await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                Types = types,
                ReplaceOnSyncItemsOnly = true
            })).ToList<SellingItemModel>();

            models.AddRange(result);

            // The first page replaces ReplaceOnSyncItems and later pages append to it, the same
            // paging pattern as the template searches.
            if (filter.Skip == 0)
            {
                ReplaceOnSyncItems = new ObservableRangeCollection<SellingItemModel>(models);
            }
            else
            {
                ReplaceOnSyncItems.AddRange(models);
            }

            return models.Any();
        }

        #endregion SearchItemsByNameCommand

        /// <summary>
        /// Ignores the filter and loads every account offered for deposit payments. It replaces
        /// DepositCashToAccounts with a new list on each call and always reports true, so there is
        /// no paging. The check and credit card variants below do the same for their own lists.
        /// </summary>
        async Task<bool> SearchCashToAccounts(SearchFilterModel filter)
        {
            var models = await _chartOfAccountService.LoadForDepositPayment(null);
            DepositCashToAccounts = models.ToList();
            return true;
        }

        /// <summary>
        /// Same load as the cash variant, stored in DepositCheckToAccounts.
        /// </summary>
        async Task<bool> SearchCheckToAccounts(SearchFilterModel filter)
        {
            var models = await _chartOfAccountService.LoadForDepositPayment(null);
            DepositCheckToAccounts = models.ToList();
            return true;
        }

        /// <summary>
        /// Same load as the cash variant, stored in DepositCreditCardToAccounts.
        /// </summary>
        async Task<bool> SearchCreditCardToAccounts(SearchFilterModel filter)
        {
            var models = await _chartOfAccountService.LoadForDepositPayment(null);
            DepositCreditCardToAccounts = models.ToList();
            return true;
        }

        /// <summary>
        /// Opens the label editor as a create dialog, passing a null Id and the typed text under
        /// AddNewSearch. The resulting label is added to Labels, which is then kept sorted by name.
        /// </summary>
        void AddNewLabel(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;

            var newLabel = _navigationExplorer.ShowLabelEditDialog().GetOutputResult<LabelDto>();
            // A cancelled dialog returns null and adds nothing. An inactive label is also left
            // out, so it never becomes selectable here.
            if (newLabel != null && !newLabel.IsInactive)
            {
                // Only Id and Name are copied into the list entry.
                var label = new LabelDto { Id = newLabel.Id, Name = newLabel.Name };
                Labels.Add(label);
                // Re-sorting is done by clearing and re-adding rather than inserting in place.
                // Example: with Labels [Alpha, Gamma] and a new Beta, the list becomes [Alpha,
                // Gamma, Beta], then [Alpha, Beta, Gamma].
                var sortedLabels = Labels.OrderBy(x => x.Name).ToList();
                Labels.Clear();
                Labels.AddRange(sortedLabels);
            }
        }

        /// <summary>
        /// When mobile partial allocation is off, any selection passes. When it is on, the setting
        /// is valid unless the user-chooses option (AllowUser) is selected.
        /// </summary>
        bool ValidatePartialAllocationTypeOnMobile()
        {
            if (!SupportPartialAllocationOnMobile)
            {
                return true;
            }

            return SelectedMobileSaleOrderPartialAllocationType != MobileSaleOrderPartialAllocationType.AllowUser;
        }

        #region Customer Order Updates Email

        /// <summary>
        /// Each command property asks GetAsyncCommand or GetCommand for its command, passing an
        /// expression that points back at the property itself together with the method to run.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomerOrderUpdatesEmailTemplatesByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomerOrderUpdatesEmailTemplatesByNameCommand, SearchCustomerOrderUpdatesEmailTemplatesByNameAsync);

        public DelegateCommand EditCustomerOrderUpdatesEmailTemplateCommand =>
            GetCommand<DelegateCommand>(() => EditCustomerOrderUpdatesEmailTemplateCommand, EditCustomerOrderUpdatesEmailTemplate);

        /// <summary>
        /// Its enabled state follows CanAddCustomerOrderUpdatesExternalEmail, so the add button
        /// tracks the text being typed.
        /// </summary>
        public DelegateCommand AddCustomerOrderUpdatesExternalEmailCommand =>
            GetCommand<DelegateCommand>(() => AddCustomerOrderUpdatesExternalEmailCommand, AddCustomerOrderUpdatesExternalEmail, CanAddCustomerOrderUpdatesExternalEmail);

        /// <summary>
        /// This command passes the clicked row model as its parameter to the remove method.
        /// </summary>
        public DelegateCommand RemoveCustomerOrderUpdatesExternalEmailCommand =>
            GetCommand<DelegateCommand, CustomerOrderUpdatesExternalEmailRowModel>(() => RemoveCustomerOrderUpdatesExternalEmailCommand, RemoveCustomerOrderUpdatesExternalEmail);

        /// <summary>
        /// On first access the ??= creates empty settings and stores them on Model. The getters
        /// below therefore never see null, and reading them alone gives the model non-null
        /// settings.
        /// </summary>
        private CustomerOrderUpdatesSettingsDto CustomerOrderUpdates =>
            Model.CustomerOrderUpdatesSettings ??= new CustomerOrderUpdatesSettingsDto();

        /// <summary>
        /// Read-only projections of the settings object. No setters are declared for them in this
        /// part.
        /// </summary>
        public bool CustomerOrderUpdatesEnabled =>
            CustomerOrderUpdates.Enabled;

        public TimeSpan CustomerOrderUpdatesSendTime =>
            CustomerOrderUpdates.SendTime;

        public bool CustomerOrderUpdatesChangedOrdersOnly =>
            CustomerOrderUpdates.ChangedOrdersOnly;

        public bool CustomerOrderUpdatesExcludeChangesByOrderCreator =>
            CustomerOrderUpdates.ExcludeChangesByOrderCreator;

        public bool CustomerOrderUpdatesExcludeChangesByAssignedSalesRep =>
            CustomerOrderUpdates.ExcludeChangesByAssignedSalesRep;

        public bool CustomerOrderUpdatesEnableDailySummary =>
            CustomerOrderUpdates.EnableDailySummary;

        public bool CustomerOrderUpdatesEnableInstantNotifications =>
            CustomerOrderUpdates.EnableInstantNotifications;

        public long? CustomerOrderUpdatesEmailTemplateId =>
            CustomerOrderUpdates.EmailTemplateId;








        public string NewCustomerOrderUpdatesExternalEmailError
        {
            get
            {
                var value = _newCustomerOrderUpdatesExternalEmail?.Trim();
                if (string.IsNullOrWhiteSpace(value))
                {
                    return null;
                }

                return IsValidEmail(value) ? null : Dictionary.v_invalidEmail;
            }
        }

        /// <summary>
        /// Builds a new recipient list from the two role frequencies and the two row collections,
        /// then assigns it to the settings object.
        /// </summary>
        private void RebuildCustomerOrderUpdatesRecipients()
        {
            var recipients = new List<CustomerOrderUpdatesRecipientDto>();

            // Frequency Off means the role gets no recipient entry at all, rather than an
            // entry with an Off frequency.
            if (CustomerOrderUpdatesAssignedSalesRepFrequency != CustomerOrderUpdatesFrequency.Off)
            {
                recipients.Add(new CustomerOrderUpdatesRecipientDto
                {
                    RecipientType = CustomerOrderUpdatesRecipientType.AssignedSalesRepresentative,
                    Frequency = CustomerOrderUpdatesAssignedSalesRepFrequency
                });
            }

            if (CustomerOrderUpdatesSaleOrderCreatedByFrequency != CustomerOrderUpdatesFrequency.Off)
            {
                recipients.Add(new CustomerOrderUpdatesRecipientDto
                {
                    RecipientType = CustomerOrderUpdatesRecipientType.SaleOrderCreatedBy,
                    Frequency = CustomerOrderUpdatesSaleOrderCreatedByFrequency
                });
            }

            // A null row collection adds nothing. Internal user entries carry the row's UserId.
            if (CustomerOrderUpdatesInternalUsers != null)
            {
                recipients.AddRange(CustomerOrderUpdatesInternalUsers
                    .Where(row => row.Frequency != CustomerOrderUpdatesFrequency.Off)
                    .Select(row => new CustomerOrderUpdatesRecipientDto
                    {
                        RecipientType = CustomerOrderUpdatesRecipientType.InternalUser,
                        Frequency = row.Frequency,
                        UserId = row.UserId
                    }));
            }

            // External entries carry the address exactly as it was stored when the row was added.
            if (CustomerOrderUpdatesExternalEmails != null)
            {
                recipients.AddRange(CustomerOrderUpdatesExternalEmails
                    .Where(row => row.Frequency != CustomerOrderUpdatesFrequency.Off)
                    .Select(row => new CustomerOrderUpdatesRecipientDto
                    {
                        RecipientType = CustomerOrderUpdatesRecipientType.ExternalEmail,
                        Frequency = row.Frequency,
                        Email = row.Email
                    }));
            }

            // Recipients is rebuilt from scratch on every change, never patched in place. Its
            // order is always assigned sales rep, then order creator, then internal users, then
            // external emails, and any entry set to Off is left out, so an empty list means
            // nobody receives updates.
            CustomerOrderUpdates.Recipients = recipients;
        }

        /// <summary>
        /// Ignores which property changed, so any edit on a subscribed row, such as a frequency
        /// change, rebuilds the whole list.
        /// </summary>
        private void OnCustomerOrderUpdatesRecipientRowChanged(object sender, PropertyChangedEventArgs e)
        {
            RebuildCustomerOrderUpdatesRecipients();
        }

        /// <summary>
        /// Adds the trimmed pending address as a new row unless it is blank or already present.
        /// Format is not checked here; that is left to the command's can-execute check.
        /// </summary>
        private void AddCustomerOrderUpdatesExternalEmail()
        {
            var email = NewCustomerOrderUpdatesExternalEmail?.Trim();
            if (string.IsNullOrWhiteSpace(email) || CustomerOrderUpdatesExternalEmails == null)
            {
                return;
            }

            if (CustomerOrderUpdatesExternalEmails.Any(x => string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase)))
            {
                return;
            }

            // New external addresses start at Daily, so they take effect at once. Off would
            // add a row that never appears in Recipients.
            var row = new CustomerOrderUpdatesExternalEmailRowModel
            {
                Email = email,
                Frequency = CustomerOrderUpdatesFrequency.Daily
            };

            // The handler is attached before the row enters the collection, so later frequency
            // edits on it rebuild Recipients. The explicit rebuild is still needed because adding
            // a row raises no row property change.
            row.WeakPropertyChanged.Add(OnCustomerOrderUpdatesRecipientRowChanged);
            CustomerOrderUpdatesExternalEmails.Add(row);
            RebuildCustomerOrderUpdatesRecipients();

            // Clearing the input makes CanAdd return false until new text is typed.
            NewCustomerOrderUpdatesExternalEmail = string.Empty;
        }

        /// <summary>
        /// Enables adding only for non-blank, well-formed text that is not already listed, using
        /// the same case-insensitive match as the add method.
        /// </summary>
        private bool CanAddCustomerOrderUpdatesExternalEmail()
        {
            var email = NewCustomerOrderUpdatesExternalEmail?.Trim();
            if (string.IsNullOrWhiteSpace(email))
            {
                return false;
            }

            if (!IsValidEmail(email))
            {
                return false;
            }

            return CustomerOrderUpdatesExternalEmails == null || !CustomerOrderUpdatesExternalEmails.Any(x => string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Runs the email validation attribute directly, with null as the first argument. The text
        /// counts as valid only when the result is Successful.
        /// </summary>
        private bool IsValidEmail(string value)
        {
            return new EmailRuleAttribute().Validate(null, value) == ValidationResult.Successful;
        }

        /// <summary>
        /// Detaching the handler first means the removed row no longer triggers rebuilds. The
        /// rebuild afterwards drops its entry from Recipients.
        /// </summary>
        private void RemoveCustomerOrderUpdatesExternalEmail(CustomerOrderUpdatesExternalEmailRowModel row)
        {
            if (row == null || CustomerOrderUpdatesExternalEmails == null)
            {
                return;
            }

            row.WeakPropertyChanged.Remove(OnCustomerOrderUpdatesRecipientRowChanged);
            CustomerOrderUpdatesExternalEmails.Remove(row);
            RebuildCustomerOrderUpdatesRecipients();
        }

        /// <summary>
        /// Searches custom templates of the Notifications order type. Paging uses the caller's
        /// Skip, and the method returns whether the page was non-empty.
        /// </summary>
        private async Task<bool> SearchCustomerOrderUpdatesEmailTemplatesByNameAsync(SearchFilterModel filter)
        {
            var filterModel = filter.GetNameFilter().GetFilter<EmailTemplateFilter>();
            filterModel.OrderTypes = new List<BusinessObjectType> { BusinessObjectType.Notifications };
            filterModel.Type = EmailTemplateType.Custom;

            var models = await _emailTemplateService.Search(filterModel);

            if (filter.Skip == 0)
            {
                CustomerOrderUpdatesEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(models);
            }
            else
            {
                CustomerOrderUpdatesEmailTemplates.AddRange(models);
            }

            return models.Count > 0;
        }

        /// <summary>
        /// With a selected template that has an Id, the dialog opens that template for editing.
        /// Otherwise it opens empty, typed as Notifications. The selection changes only when the
        /// dialog returns an EmailTemplateDto, so cancelling keeps the current template.
        /// </summary>
        private void EditCustomerOrderUpdatesEmailTemplate()
        {
            if (CustomerOrderUpdatesEmailTemplate?.Id != null)
            {
                ViewParams["Id"] = CustomerOrderUpdatesEmailTemplate.Id;
            }
            else
            {
                ViewParams["Id"] = null;
                ViewParams["InputModel"] = BusinessObjectType.Notifications;
            }

            var result = _navigationExplorer.ShowEmailTemplateEditDialog();
            if (result.HasOutputResult<EmailTemplateDto>())
            {
                CustomerOrderUpdatesEmailTemplate = result.GetOutputResult<EmailTemplateDto>();
            }
        }

        #endregion

        /// <summary>
        /// Item receipt options are plain pass-throughs to Model, with no copy kept in the view
        /// model.
        /// </summary>
        public bool AutoFillItemReceiptQty => Model.AutoFillItemReceiptQty;

        public bool EnableCasesForItemReceipt => Model.EnableCasesForItemReceipt;

        public bool EnableItemReceiptFreightPanel => Model.EnableItemReceiptFreightPanel;

        public bool ShowMessageToLinkOpenedTransferRequestOnItemReceipt => Model.ShowMessageToLinkOpenedTransferRequestOnItemReceipt;

        public bool ItemReceiptSupportSerializedUniqueId => Model.ItemReceiptSupportSerializedUniqueId;

        public bool ItemReceiptAskUpdatePricing => Model.ItemReceiptAskUpdatePricing;

        public bool ItemReceiptOpenShippingScheduledAfterReceiving => Model.ItemReceiptOpenShippingScheduledAfterReceiving;

        public bool InsertHeaderLineOnItemReceipt => Model.InsertHeaderLineOnItemReceipt;

        public bool ItemReceiptDoNotRecalculateQtyAfterUnitPerCaseUpdated => Model.ItemReceiptDoNotRecalculateQtyAfterUnitPerCaseUpdated;

        public bool AllowEditQtyForPackagedItemInManageLotPopup => Model.AllowEditQtyForPackagedItemInManageLotPopup;

        public bool RequireItemReceiptReceiveDateConfirmationWhenNotToday => Model.RequireItemReceiptReceiveDateConfirmationWhenNotToday;

        public bool PrintTwoItemReceipts => Model.PrintTwoItemReceipts;

        public bool HideVendorNameFromItemReceiptPdf => Model.HideVendorNameFromItemReceiptPdf;

        public bool ShowActionsManagerOnItemReceiptIncrease => Model.ShowActionsManagerOnItemReceiptIncrease;

        public ItemReceiptPartialReceiveActionSettingsType PartialItemReceiptReceiveAction => Model.PartialItemReceiptReceiveAction;

        public bool IncreaseLinkedSaleOrderByIncreaseNonInventoryOnPoOrIRC => Model.IncreaseLinkedSaleOrderByIncreaseNonInventoryOnPoOrIRC;

        public bool ShowMasterItemFilterOnStandaloneItemReceipt => Model.ShowMasterItemFilterOnStandaloneItemReceipt;

        public bool DisableTapToIncreaseQtyOnItemReceipt => Model.DisableTapToIncreaseQtyOnItemReceipt;

        /// <summary>
        /// The label size defaults are nullable, while the label print types always hold a value.
        /// </summary>
        public Models.Shared.Enums.LabelSize.ItemLabelSize? DefaultSizeForItemBarcodeLabelOnItemReceiptForMobile => Model.DefaultSizeForItemBarcodeLabelOnItemReceiptForMobile;

        public Models.Shared.Enums.ItemReceipt.ItemReceiptLabelPrintType DefaultCaseLabelTypeForItemReceiptOnMobile => Model.DefaultCaseLabelTypeForItemReceiptOnMobile;

        public Models.Shared.Enums.LabelSize.CaseLabelSize? DefaultSizeForCaseLabelTypeForItemReceiptOnMobile => Model.DefaultSizeForCaseLabelTypeForItemReceiptOnMobile;

        public Models.Shared.Enums.ItemReceipt.ItemReceiptLabelPrintType DefaultMasterCaseLabelTypeForItemReceiptOnMobile => Model.DefaultMasterCaseLabelTypeForItemReceiptOnMobile;

        #region QuoteNotificationSettings

        #region SearchUsers

        /// <summary>
        /// Binds the user search used by the notification user pickers to SearchUsers.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchUsersCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchUsersCommand, SearchUsers);

        #endregion

        #region SaleOrderChangedItemRateNotificationSettings

        /// <summary>
        /// The lambda calls the add method with no arguments, so the command takes no parameter.
        /// </summary>
        public DelegateCommand AddUserToNotifySalesRepChangedItemRateOnSaleOrderCommand => GetCommand<DelegateCommand>(() => AddUserToNotifySalesRepChangedItemRateOnSaleOrderCommand, () => AddUserToNotifySalesRepChangedItemRateOnSaleOrder());

        /// <summary>
        /// The row to remove arrives as a UserToNotifyViewModel command parameter.
        /// </summary>
        public DelegateCommand RemoveUserToNotifySalesRepChangedItemRateOnSaleOrderCommand => GetCommand<DelegateCommand, UserToNotifyViewModel>(() => RemoveUserToNotifySalesRepChangedItemRateOnSaleOrderCommand, RemoveUserToNotifySalesRepChangedItemRateOnSaleOrder);

        #endregion

        #region SaleOrderOnHoldNotification

        /// <summary>
        /// Follows the same pattern as the item rate command, for users notified when a sale order
        /// is put on hold.
        /// </summary>
        public DelegateCommand AddUserToNotifySaleOrderOnHoldCommand => GetCommand<DelegateCommand>(() => AddUserToNotifySaleOrderOnHoldCommand, () => AddUserToNotifySaleOrderOnHold());

        #endregion

        #endregion
    }
}
