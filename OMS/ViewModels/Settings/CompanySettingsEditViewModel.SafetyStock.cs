/*
 * Exposes company settings for pick orders, mobile picking, price levels, a safety stock digest
 * and shipping rules as bindable properties, most of them read straight from Model. Three
 * default-action properties carry validators that require a non-None value only while a matching
 * "hide panel" flag is on. Price levels are loaded from the price level service into
 * PriceLevelEditViewModel wrappers. They are checked locally for blank or duplicate names and
 * codes, then saved one by one, and the server's result flags are checked after each save. Safety
 * stock digest recipients are edited in bindable collections and copied back into a
 * SafetyStockDigestSettingsDto that is created on Model when first needed. Shipping settings are
 * filtered to the currently selected ShippingType.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using OMS.Core;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.SaleOrder.ReserveInfo;
using OMS.Models.Shared.Settings;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Settings.Notifications;
using OMS.Core.Settings;

namespace OMS.ViewModels.Settings
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class CompanySettingsEditViewModel : EditViewModel<CompanySettingsDto>
    {
        /// <summary>
        /// Getter-only pass-throughs: each access reads the current value from Model, and nothing
        /// in these members raises change notification.
        /// </summary>
        public bool PrefillPickQtyOnBulkPick => Model.PrefillPickQtyOnBulkPick;
        public bool PickOrderDoNotHideEmptyColumnsPdf => Model.PickOrderDoNotHideEmptyColumnsPdf;
        public bool PickOrderShowOrderQtyOnPdf => Model.PickOrderShowOrderQtyOnPdf;
        public bool PickOrderShowAvailableQtyOnPdf => Model.PickOrderShowAvailableQtyOnPdf;
        public bool ShowUomOnPickOrderPdf => Model.ShowUomOnPickOrderPdf;
        public bool ShowCustomerShipToAddressOnPickOrderPdf => Model.ShowCustomerShipToAddressOnPickOrderPdf;
        public bool HideBoxesColumnFromPickOrderPdf => Model.HideBoxesColumnFromPickOrderPdf;
        public bool HidePalletsColumnFromPickOrderPdf => Model.HidePalletsColumnFromPickOrderPdf;
        public bool ShowCustomerPoNumberOnPickOrderPdf => Model.ShowCustomerPoNumberOnPickOrderPdf;
        public bool HideItemNotesFromPickOrderPdf => Model.HideItemNotesFromPickOrderPdf;
        public bool DisplayItemManufacturingSkuNumberOnPickOrderPdf => Model.DisplayItemManufacturingSkuNumberOnPickOrderPdf;
        public bool SortPickOrderByClassDepartmentAndCategoryOnPdf => Model.SortPickOrderByClassDepartmentAndCategoryOnPdf;
        public bool HideUomConverterOnPickOrderPdf => Model.HideUomConverterOnPickOrderPdf;
        public bool PrintTwoPickOrdersOnSendToPick => Model.PrintTwoPickOrdersOnSendToPick;
        public bool HideRepFromPickOrderPdf => Model.HideRepFromPickOrderPdf;
        public bool PickOrderHidePanelOnIncreaseIfOnlyOneOrderItemLInkedToPickOrderItem => Model.PickOrderHidePanelOnIncreaseIfOnlyOneOrderItemLInkedToPickOrderItem;
        public bool PickOrderHidePanelOnDecreaseIfOnlyOneOrderItemLInkedToPickOrderItem => Model.PickOrderHidePanelOnDecreaseIfOnlyOneOrderItemLInkedToPickOrderItem;
        public bool PickOrderHidePanelOnReserveOrPartialPick => Model.PickOrderHidePanelOnReserveOrPartialPick;

        /// <summary>
        /// The rule names its validator with nameof, so renaming the method below keeps the link.
        /// The setter writes through SetProperty into Model.PickOderDefaultActionOnTheUnReserve.
        /// </summary>
        [ActionRule(ErrorMessageCode = "v_RequiredMessage", Action = nameof(ValidatePickOderDefaultActionOnTheUnReserve))]
        public UnreserveOrderItemActionType PickOderDefaultActionOnTheUnReserve { get => Model.PickOderDefaultActionOnTheUnReserve; set => SetProperty(() => PickOderDefaultActionOnTheUnReserve, () => Model.PickOderDefaultActionOnTheUnReserve, Model, value); }

        /// <summary>
        /// Validated by ValidatePickOrderDefaultActionOnReserveInventory, which depends on
        /// PickOrderHidePanelOnReserveOrPartialPick.
        /// </summary>
        [ActionRule(ErrorMessageCode = "v_RequiredMessage", Action = nameof(ValidatePickOrderDefaultActionOnReserveInventory))]
        public PickOrderDefaultActionOnReserveInventory PickOrderDefaultActionOnReserveInventory { get => Model.PickOrderDefaultActionOnReserveInventory; set => SetProperty(() => PickOrderDefaultActionOnReserveInventory, () => Model.PickOrderDefaultActionOnReserveInventory, Model, value); }

        /// <summary>
        /// Shares the same gating flag as the property above, so turning that flag on can make both
        /// fail at once.
        /// </summary>
        [ActionRule(ErrorMessageCode = "v_RequiredMessage", Action = nameof(ValidatePickOrderDefaultActionOnReserveInventoryForPartialPick))]
        public ReserveItemAction PickOrderDefaultActionOnReserveInventoryForPartialPick { get => Model.PickOrderDefaultActionOnReserveInventoryForPartialPick; set => SetProperty(() => PickOrderDefaultActionOnReserveInventoryForPartialPick, () => Model.PickOrderDefaultActionOnReserveInventoryForPartialPick, Model, value); }
        public bool PickOrderAutomaticallyAllocateFromIncomingPOIfStockIsNotAvailable => Model.PickOrderAutomaticallyAllocateFromIncomingPOIfStockIsNotAvailable;
        public bool PickOrderUpdateShipQtyBasedOnAvailableStock => Model.PickOrderUpdateShipQtyBasedOnAvailableStock;

        /// <summary>
        /// Only the decrease-panel flag gates this rule; the increase-panel flag plays no part.
        /// With the flag off, any value passes. With it on, None fails and the rule reports
        /// v_RequiredMessage.
        /// </summary>
        bool ValidatePickOderDefaultActionOnTheUnReserve()
        {
            if (!PickOrderHidePanelOnDecreaseIfOnlyOneOrderItemLInkedToPickOrderItem) return true;
            
            return PickOderDefaultActionOnTheUnReserve != UnreserveOrderItemActionType.None;
        }
        
        /// <summary>
        /// Example: PickOrderHidePanelOnReserveOrPartialPick true and the value None returns false;
        /// with the flag false it returns true whatever the value.
        /// </summary>
        bool ValidatePickOrderDefaultActionOnReserveInventory()
        {
            if (!PickOrderHidePanelOnReserveOrPartialPick) return true;
            
            return PickOrderDefaultActionOnReserveInventory != PickOrderDefaultActionOnReserveInventory.None;
        }
        
        /// <summary>
        /// Same gate as the reserve-inventory rule, applied to the partial-pick ReserveItemAction.
        /// </summary>
        bool ValidatePickOrderDefaultActionOnReserveInventoryForPartialPick()
        {
            if (!PickOrderHidePanelOnReserveOrPartialPick) return true;
            
            return PickOrderDefaultActionOnReserveInventoryForPartialPick != ReserveItemAction.None;
        }

        public bool MobileAutoPickAfterItemVerification => Model.MobileAutoPickAfterItemVerification;
        public bool MobileAutoOpenItemDetailAfterStartPicking => Model.MobileAutoOpenItemDetailAfterStartPicking;
        public bool MobileAutoPickFullItemQtyAfterItemScanning => Model.MobileAutoPickFullItemQtyAfterItemScanning;
        public bool MobileAskIfUserPickedLessQtyThanTheQtyToPick => Model.MobileAskIfUserPickedLessQtyThanTheQtyToPick;
        public bool ScanEveryItemPieceOnPickOrder => Model.ScanEveryItemPieceOnPickOrder;
        public MobilePickingItemFlow MobileFlowForPickingItem => Model.MobileFlowForPickingItem;
        public MobileDefaultPickMode MobileDefaultPickMode => Model.MobileDefaultPickMode;

        /// <summary>
        /// CanAddNextPriceLevel is the can-execute, so the command stays disabled while data loads,
        /// before levels exist, or once the limit is reached.
        /// </summary>
        public SimpleAsyncDelegateCommand AddNextPriceLevelCommand =>
            GetAsyncCommand(() => AddNextPriceLevelCommand, ExecuteAddNextPriceLevel, CanAddNextPriceLevel);


        /// <summary>
        /// Replaces the whole PriceLevels collection instead of merging into it. It then
        /// re-evaluates the add command, because its limit depends on the new count, and rebuilds
        /// the sync item cost options from the new list.
        /// </summary>
        public async Task LoadPriceLevels()
        {
            var list = await _priceLevelService.GetEnabledPriceLevelsAsync();
            PriceLevels = new ObservableRangeCollection<PriceLevelEditViewModel>(
                list.Select(x => new PriceLevelEditViewModel(x)));
            AddNextPriceLevelCommand.RaiseCanExecuteChanged();
            BuildSyncItemCostPriceLevelOptions();
        }

        /// <summary>
        /// Returns true when the save can go on and false after showing a warning. All local checks
        /// run before any server call.
        /// </summary>
        private async Task<bool> SavePriceLevels()
        {
            // A null collection or one with no dirty rows counts as success, and no request is
            // sent.
            if (PriceLevels == null || PriceLevels.All(x => !x.IsDirty))
            {
                return true;
            }

            // Checks every row, not just dirty ones, so a blank name on an unchanged level also
            // blocks the save.
            if (PriceLevels.Any(x => string.IsNullOrWhiteSpace(x.Name)))
            {
                _messageDialog.Show(Dictionary.v_PriceLevelNameRequired, MessageType.Warning);
                return false;
            }

            // Names are compared trimmed and ignoring case, so "Retail" and " retail " count as
            // duplicates.
            if (PriceLevels
                .GroupBy(x => x.Name.Trim(), StringComparer.OrdinalIgnoreCase)
                .Any(group => group.Count() > 1))
            {
                _messageDialog.Show(Dictionary.v_NameIsNotUnique, MessageType.Warning);
                return false;
            }

            // Rows with a blank code are left out, so several levels may have no code without
            // tripping the uniqueness check.
            if (PriceLevels.Where(x => !string.IsNullOrWhiteSpace(x.Code))
                .GroupBy(x => x.Code.Trim(), StringComparer.OrdinalIgnoreCase)
                .Any(group => group.Count() > 1))
            {
                _messageDialog.Show(Dictionary.v_PriceLevelCodeIsNotUnique, MessageType.Warning);
                return false;
            }

            // ToList takes a snapshot before awaiting. Levels save one after another and the loop
            // stops at the first rejected result. Levels saved earlier in the loop stay saved and
            // accepted, so a failure can leave only part of the batch stored.
            foreach (var priceLevel in PriceLevels.Where(x => x.IsDirty).ToList())
            {
                var result = await _priceLevelService.Save(priceLevel.Model);
                if (result.NameIsEmpty)
                {
                    _messageDialog.Show(Dictionary.v_PriceLevelNameRequired, MessageType.Warning);
                    return false;
                }

                if (result.NameIsNotUnique)
                {
                    _messageDialog.Show(Dictionary.v_NameIsNotUnique, MessageType.Warning);
                    return false;
                }

                // Code length is checked only by the server's result; no local check covers it.
                if (result.CodeIsTooLong)
                {
                    _messageDialog.Show(Dictionary.v_PriceLevelCodeTooLong, MessageType.Warning);
                    return false;
                }

                if (result.CodeIsNotUnique)
                {
                    _messageDialog.Show(Dictionary.v_PriceLevelCodeIsNotUnique, MessageType.Warning);
                    return false;
                }

                // Takes the server's returned level into the wrapper, which is what lets IsDirty
                // clear for later saves.
                priceLevel.AcceptSaved(result.PriceLevel);
            }

            return true;
        }

        /// <summary>
        /// At most 26 levels that are not Customer type are allowed; Customer levels are not
        /// counted. Example: 25 non-Customer levels gives true, 26 gives false.
        /// </summary>
        private bool CanAddNextPriceLevel()
        {
            if (IsDataLoading || PriceLevels == null) return false;
            return PriceLevels.Count(p => p.Type != PriceLevelType.Customer) < 26;
        }

        /// <summary>
        /// Cancels a still-running add, if any, then drops the source so the next add starts fresh.
        /// </summary>
        private async Task CancelAddNextPriceLevel()
        {
            if (_addNextPriceLevelCts is { IsCancellationRequested: false })
            {
                await _addNextPriceLevelCts.CancelAsync();
            }

            _addNextPriceLevelCts = null;
        }

        /// <summary>
        /// Bindable mirror of the can-execute. ExecuteAddNextPriceLevel raises its change by hand
        /// because nothing else does.
        /// </summary>
        public bool AddNextPriceLevelAllowed => CanAddNextPriceLevel();

        /// <summary>
        /// Cancels a pending add, asks the server to add the next price level and appends it to
        /// PriceLevels.
        /// </summary>
        private async Task ExecuteAddNextPriceLevel()
        {
            // Any earlier request is cancelled before a new token source is made, so only the
            // latest add holds a live token.
            await CancelAddNextPriceLevel();
            _addNextPriceLevelCts = new CancellationTokenSource();

            var priceLevel = await _priceLevelService.BulkAdd(_addNextPriceLevelCts.Token);
            // A null reply appends nothing, but the command state and AddNextPriceLevelAllowed are
            // still refreshed below.
            if (priceLevel != null)
            {
                PriceLevels.Add(new PriceLevelEditViewModel(priceLevel));
                BuildSyncItemCostPriceLevelOptions();
            }

            AddNextPriceLevelCommand.RaiseCanExecuteChanged();
            OnPropertyChanged(nameof(AddNextPriceLevelAllowed));
        }

        /// <summary>
        /// Creates and stores the digest settings on Model on first access. The getters below
        /// therefore never see null, and writes through SafetyStock land on Model.
        /// </summary>
        SafetyStockDigestSettingsDto SafetyStock => Model.SafetyStockDigestSettings ??= new SafetyStockDigestSettingsDto();

        public AsyncDelegateCommand<SearchFilterModel> SearchSafetyStockDigestEmailTemplatesByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchSafetyStockDigestEmailTemplatesByNameCommand, SearchSafetyStockDigestEmailTemplatesByNameAsync);

        public DelegateCommand EditSafetyStockDigestEmailTemplateCommand =>
            GetCommand(() => EditSafetyStockDigestEmailTemplateCommand, EditSafetyStockDigestEmailTemplate);

        public DelegateCommand AddSafetyStockDigestExternalEmailCommand =>
            GetCommand(() => AddSafetyStockDigestExternalEmailCommand, AddSafetyStockDigestExternalEmail, CanAddSafetyStockDigestExternalEmail);

        public DelegateCommand RemoveSafetyStockDigestExternalEmailCommand =>
            GetCommand<DelegateCommand, string>(() => RemoveSafetyStockDigestExternalEmailCommand, RemoveSafetyStockDigestExternalEmail);

        /// <summary>
        /// NotSafetyStockDigestEnabled is the inverse, for bindings that need the negation.
        /// </summary>
        public bool SafetyStockDigestEnabled => SafetyStock.Enabled;
        public bool NotSafetyStockDigestEnabled => !SafetyStockDigestEnabled;
        public TimeSpan SafetyStockDigestSendTime => SafetyStock.SendTime;


        /// <summary>
        /// Validation text for the pending external address. Empty or whitespace input gives null,
        /// so a blank box shows no error.
        /// </summary>
        public string NewSafetyStockDigestExternalEmailError
        {
            get
            {
                var email = _newSafetyStockDigestExternalEmail?.Trim();
                if (string.IsNullOrWhiteSpace(email))
                {
                    return null;
                }

                // The (?i) prefix makes the match ignore case.
                // CanAddSafetyStockDigestExternalEmail uses the same pattern, so an address
                // flagged here also keeps the add command disabled.
                if (!Regex.IsMatch(email, "(?i)^(?!\\.)(\"([^\"\\r\\\\]|\\\\[\"\\r\\\\])*\"|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\\.)\\.)+)(?<!\\.)@[a-z0-9][\\w\\.-]*[a-z0-9]\\.[a-z][a-z\\.]*[a-z]$"))
                {
                    return Dictionary.v_invalidEmail;
                }

                return null;
            }
        }

        public long? SafetyStockDigestEmailTemplateId => SafetyStock.EmailTemplateId;



        public bool SafetyStockDigestIncludePoRequest => SafetyStock.IncludePoRequest;
        public bool SafetyStockDigestIncludePoDraft => SafetyStock.IncludePoDraft;
        public bool SafetyStockDigestIncludeIncomingPo => SafetyStock.IncludeIncomingPo;
        public bool SafetyStockDigestIncludeSlt => SafetyStock.IncludeSlt;
        public bool SafetyStockDigestIncludeNotReservedSo => SafetyStock.IncludeNotReservedSo;
        public bool SafetyStockDigestIncludeDraftSo => SafetyStock.IncludeDraftSo;
        public bool SafetyStockDigestIncludeAssignedVendor => SafetyStock.IncludeAssignedVendor;

        /// <summary>
        /// Ignores every property change except Email. On that change it rebuilds InternalUserIds
        /// from all rows, not just the sender. Example: rows A (Email true), B (false), C (true)
        /// give [A.UserId, C.UserId].
        /// </summary>
        private void OnSafetyStockDigestInternalUserPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(SafetyStockDigestUserRecipientModel.Email))
            {
                return;
            }

            SafetyStock.InternalUserIds = SafetyStockDigestInternalUsers
                .Where(r => r.Email)
                .Select(r => r.UserId)
                .ToList();
        }

        /// <summary>
        /// The format is enforced by the can-execute, not here. This method only rejects blank
        /// input and case-insensitive duplicates.
        /// </summary>
        private void AddSafetyStockDigestExternalEmail()
        {
            var email = NewSafetyStockDigestExternalEmail?.Trim();
            if (string.IsNullOrWhiteSpace(email) || SafetyStockDigestExternalEmails == null)
            {
                return;
            }

            if (SafetyStockDigestExternalEmails.Any(x => string.Equals(x, email, StringComparison.OrdinalIgnoreCase)))
            {
                return;
            }

            SafetyStockDigestExternalEmails.Add(email);
            // Copies the collection into a new list on the settings so the model holds the current
            // set. Clearing the input afterwards also resets the add command's state through its
            // can-execute.
            SafetyStock.ExternalEmails = SafetyStockDigestExternalEmails.ToList();
            NewSafetyStockDigestExternalEmail = string.Empty;
        }

        /// <summary>
        /// True only for a trimmed, non-empty address that matches the pattern and is not already
        /// listed, ignoring case. A null collection counts as having no duplicates.
        /// </summary>
        private bool CanAddSafetyStockDigestExternalEmail()
        {
            var email = NewSafetyStockDigestExternalEmail?.Trim();
            if (string.IsNullOrWhiteSpace(email) || !Regex.IsMatch(email, "(?i)^(?!\\.)(\"([^\"\\r\\\\]|\\\\[\"\\r\\\\])*\"|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\\.)\\.)+)(?<!\\.)@[a-z0-9][\\w\\.-]*[a-z0-9]\\.[a-z][a-z\\.]*[a-z]$"))
            {
                return false;
            }

            return SafetyStockDigestExternalEmails == null ||
                   SafetyStockDigestExternalEmails.All(x => !string.Equals(x, email, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Removes the string exactly as passed in, then rewrites ExternalEmails from what remains.
        /// </summary>
        private void RemoveSafetyStockDigestExternalEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email) || SafetyStockDigestExternalEmails == null)
            {
                return;
            }

            SafetyStockDigestExternalEmails.Remove(email);
            SafetyStock.ExternalEmails = SafetyStockDigestExternalEmails.ToList();
        }

        /// <summary>
        /// Limits the search to templates of type POOrderNotification tied to the SafetyStockDigest
        /// object type.
        /// </summary>
        private async Task<bool> SearchSafetyStockDigestEmailTemplatesByNameAsync(SearchFilterModel filter)
        {
            var templatesFilter = filter.GetNameFilter().GetFilter<EmailTemplateFilter>();
            templatesFilter.OrderTypes = new List<BusinessObjectType> {BusinessObjectType.SafetyStockDigest};
            templatesFilter.Type = EmailTemplateType.POOrderNotification;
            var templates = await _emailTemplateService.Search(templatesFilter);

            // Skip of zero means a new search, so the list is replaced. Any other Skip is a later
            // page and is appended.
            if (filter.Skip == 0)
            {
                SafetyStockDigestEmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(templates);
            }
            else
            {
                SafetyStockDigestEmailTemplates.AddRange(templates);
            }

            // An empty page returns false, which tells the caller that no more results came back.
            return templates.Count > 0;
        }

        /// <summary>
        /// Opens the template editor on the selected template, or on a new one for
        /// SafetyStockDigest when none is selected.
        /// </summary>
        private void EditSafetyStockDigestEmailTemplate()
        {
            if (SafetyStockDigestEmailTemplate?.Id != null)
            {
                ViewParams["Id"] = SafetyStockDigestEmailTemplate.Id;
            }
            else
            {
                // Id is cleared explicitly so a value left in ViewParams from an earlier edit is
                // not reused.
                ViewParams["Id"] = null;
                ViewParams["InputModel"] = BusinessObjectType.SafetyStockDigest;
            }

            var result = _navigationExplorer.ShowEmailTemplateEditDialog();

            // The selection changes only when the dialog returns a template; otherwise the current
            // selection stays.
            if (result.HasOutputResult<EmailTemplateDto>())
            {
                SafetyStockDigestEmailTemplate = result.GetOutputResult<EmailTemplateDto>();
            }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchShippingTypesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchShippingTypesCommand, SearchShippingTypes);





        /// <summary>
        /// Waits 50 ms, then refreshes ShippingSettingsView so its items are filtered again.
        /// </summary>
        public async Task RefreshShippingSettingsView()
        {
            await Task.Delay(50);
            ShippingSettingsView.Refresh();
        }

        /// <summary>
        /// Filter predicate for the shipping settings view. With no ShippingType selected, every
        /// item is hidden. Otherwise only ShippingSettingItemViewModel items whose ShippingType Id
        /// equals the selected one pass, and objects of any other type are rejected.
        /// </summary>
        public bool FilterShippingSettings(object obj)
        {
            if (ShippingType == null)
            {
                return false;
            }

            var setting = obj as ShippingSettingItemViewModel;

            if (setting != null && setting.ShippingType?.Id == ShippingType?.Id)
            {
                return true;
            }

            return false;
        }

        public SimpleAsyncDelegateCommand AddShippingSettingRuleCommand => GetAsyncCommand(() => AddShippingSettingRuleCommand, AddShippingSettingRule);

        /// <summary>
        /// Commands are re-evaluated after removal because their can-execute may depend on the
        /// remaining rules.
        /// </summary>
        public void DeleteShippingSettingRule(ShippingSettingItemViewModel setting)
        {
            ShippingSettings.Remove(setting);
            this.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Chooses the first shipping type marked IsGlobal, or null if none is. It sets the backing
        /// field directly, skipping the ShippingType setter, and then raises the change by hand so
        /// bindings update.
        /// </summary>
        public async Task SetGlobalShippingType()
        {
            var shippingTypes = await _shippingTypeService.GetAll();
            _shippingType = shippingTypes.FirstOrDefault(x => x.IsGlobal);
            this.RaisePropertyChanged(nameof(ShippingType));
        }
    }
}
