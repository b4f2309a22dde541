/*
 * Validation, save gating, lookup searches and editor commands for the company settings view
 * model. Validate and CanSave both walk the nested setting view models and collections, but
 * CanSave also checks required sub-models and user selections and returns false early on several
 * failures. Each Search* method loads one page of a lookup list, where Skip == 0 replaces the
 * bound collection and any later Skip appends to it. RefreshDataInternal calls those searches with
 * the model's stored ids or names so the current selections can be shown, and the add, delete and
 * authorize commands change collections, ViewParams or Model fields before opening dialogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.Domain;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Managers;
using OMS.Models;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Extensions;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.VendorType;
using OMS.Models.Shared.Enums.ChartOfAccounts;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.ChartOfAccount;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Remote;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ChartOfAccounts;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Providers.Smtp;
using OMS.Shared.Common.Providers.Smtp.Authorization;
using OMS.UserControls;
using OMS.UserControls.Settings.OrderSettings;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;
using OMS.ViewModels.Settings.OutgoingEmails;
using OMS.ViewModels.Settings.OutgoingEmails.Models;
using ItemType = OMS.Shared.Common.Enums.Item.ItemType;

namespace OMS.ViewModels.Settings
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class CompanySettingsEditViewModel : EditViewModel<CompanySettingsDto>
    {
        /// <summary>
        /// Combines every child result with &amp;=, which on bool always evaluates its right side,
        /// so each present child is validated even after an earlier one fails and all errors can
        /// surface at once. Within one collection, All stops at the first failing item. Null
        /// sub-models and null or empty collections are skipped rather than failing. Example: one
        /// invalid shipping setting with everything else valid makes successValidation false and
        /// the result Fail.
        /// </summary>
        public override ValidationResult Validate()
        {
            var successValidation = true;

            if (AddCustomerSettingsViewModel != null)
            {
                successValidation &= AddCustomerSettingsViewModel.Validate() == ValidationResult.Successful;
            }

            if (PresetTimes?.Count > 0)
            {
                successValidation &= PresetTimes.All(x => x.Validate() == ValidationResult.Successful);
            }

            if (ShippingSettings?.Count > 0)
            {
                successValidation &= ShippingSettings.All(x => x.Validate() == ValidationResult.Successful);
            }

            if (StoreAllocateSettings?.Count > 0)
            {
                successValidation &= StoreAllocateSettings.All(x => x.Validate() == ValidationResult.Successful);
            }

            if (OrderPaymentTermRules?.Count > 0)
            {
                successValidation &= OrderPaymentTermRules.All(x => x.Validate() == ValidationResult.Successful);
            }

            if (ItemBarcodeNumberGenerationSetting != null)
            {
                successValidation &= ItemBarcodeNumberGenerationSetting.Validate() == ValidationResult.Successful;
            }

            if (PalletNumberGenerationSetting != null)
            {
                successValidation &= PalletNumberGenerationSetting.Validate() == ValidationResult.Successful;
            }

            if (BoxNumberGenerationSetting != null)
            {
                successValidation &= BoxNumberGenerationSetting.Validate() == ValidationResult.Successful;
            }

            if (InventoryAdjustmentNumberGenerationSetting != null)
            {
                successValidation &= InventoryAdjustmentNumberGenerationSetting.Validate() == ValidationResult.Successful;
            }

            if (ItemReceiptUniqueIdNumberGenerationSetting != null)
            {
                successValidation &= ItemReceiptUniqueIdNumberGenerationSetting.Validate() == ValidationResult.Successful;
            }

            if (VendorCompanyDataViewModel != null)
            {
                successValidation &= VendorCompanyDataViewModel.Validate() == ValidationResult.Successful;
            }

            if (CustomerCompanyDataViewModel != null)
            {
                successValidation &= CustomerCompanyDataViewModel.Validate() == ValidationResult.Successful;
            }

            if (VendorNumberGenerationSettings?.Count > 0)
            {
                successValidation &= VendorNumberGenerationSettings.All(x => x.Validate() == ValidationResult.Successful);
            }

            if (CustomerNumberGenerationSettings?.Count > 0)
            {
                successValidation &= CustomerNumberGenerationSettings.All(x => x.Validate() == ValidationResult.Successful);
            }

            // The base model is validated last, and its result still counts when children have
            // already failed.
            successValidation &= base.Validate() == ValidationResult.Successful;

            return successValidation ? ValidationResult.Successful : ValidationResult.Fail;
        }

        /// <summary>
        /// Returns false straight away when a required sub-model is missing, when the prefill time
        /// value is set but invalid, or when an outgoing email row or the tag notification sender
        /// lacks a specific user. The remaining checks either return false early or are collected
        /// into flags that must all be true in the final expression.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            if (AddCustomerSettingsViewModel == null)
            {
                return false;
            }

            if (SaleOrderAddressRuleSettings == null)
            {
                return false;
            }

            if (SaleOrderRequestedShipDatePrefillForTomorrowOnProcessAfterTimeValue != null && !SaleOrderRequestedShipDatePrefillForTomorrowOnProcessAfterTimeValue.IsValid())
            {
                return false;
            }

            // Comparing to true means a null OutgoingEmailRows collection yields false here and
            // does not block saving.
            if (OutgoingEmailRows?.Any(r => r.HasMissingSpecificUser) == true)
            {
                return false;
            }

            // Both Sender and its flag may be null, and either case lets the check pass.
            if (TagNotificationSettings?.Sender?.HasMissingSpecificUser == true)
            {
                return false;
            }

            // The base result is kept and joined with the local flags at the end instead of
            // returning on it.
            var saveResult = base.CanSave(window);

            bool canAddCustomerSettings = AddCustomerSettingsViewModel.Validate() == ValidationResult.Successful;

            // Presets flagged Deleted are ignored here; saved presets stay in PresetTimes after
            // DeletePreset marks them, so without this filter a deleted but invalid row would
            // block saving.
            var presetSettingelidate = PresetTimes.Where(x => !x.Deleted).All(x => x.Validate() == ValidationResult.Successful);


            // Each flag defaults to true so a null or empty collection does not block saving.
            var validShippingSettings = true;
            if (ShippingSettings != null && ShippingSettings.Count > 0)
            {
                validShippingSettings = ShippingSettings.All(x => x.Validate() == ValidationResult.Successful);
            }

            var validStoreAllocateSettings = true;
            if (StoreAllocateSettings != null && StoreAllocateSettings.Count > 0)
            {
                validStoreAllocateSettings = StoreAllocateSettings.All(x => x.Validate() == ValidationResult.Successful);
            }

            var validOrderPaymentTermRuleSettings = true;
            if (OrderPaymentTermRules != null && OrderPaymentTermRules.Count > 0)
            {
                validOrderPaymentTermRuleSettings = OrderPaymentTermRules.All(x => x.Validate() == ValidationResult.Successful);
            }

            // These number generation settings cause an immediate false on Fail; a null setting is
            // treated as passing.
            if (ItemBarcodeNumberGenerationSetting != null && ItemBarcodeNumberGenerationSetting.Validate() == ValidationResult.Fail)
            {
                return false;
            }

            if (PalletNumberGenerationSetting != null && PalletNumberGenerationSetting.Validate() == ValidationResult.Fail)
            {
                return false;
            }

            if (ItemReceiptUniqueIdNumberGenerationSetting != null && ItemReceiptUniqueIdNumberGenerationSetting.Validate() == ValidationResult.Fail)
            {
                return false;
            }

            if (VendorCompanyDataViewModel.HasValidationErrors())
            {
                return false;
            }

            if (CustomerCompanyDataViewModel.HasValidationErrors())
            {
                return false;
            }

            // Any returns on the first failing vendor number setting; a null collection passes.
            if (VendorNumberGenerationSettings != null)
            {
                if (VendorNumberGenerationSettings.Any(x => x.Validate() == ValidationResult.Fail))
                {
                    return false;
                }
            }

            var canSaveNotifications = CanSaveNotifications();

            // Saving is allowed only when every collected flag is true.
            return saveResult && canAddCustomerSettings && presetSettingelidate && validShippingSettings && canSaveNotifications && validStoreAllocateSettings && validOrderPaymentTermRuleSettings;
        }


        /// <summary>
        /// Any Skip other than zero returns false without searching, so the list is loaded only
        /// once, on the first page. The first page returns true even when no methods are found.
        /// </summary>
        private async Task<bool> SearchShippingMethodsByName(SearchFilterModel filter)
        {
            if (filter.Skip != 0)
            {
                return false;
            }

            // Only filter.Search is forwarded, so SearchId, Skip and Take do not reach the
            // service.
            await SearchShippingMethodsByNameAsync(filter.Search);
            return true;
        }

        /// <summary>
        /// The paging contract shared by the Search* methods: Skip == 0 assigns a new collection so
        /// bindings get a fresh list, while a later Skip appends the page. The return value is
        /// whether this page held any items, so the caller can stop when it gets false. Example:
        /// the first page of 20 replaces the list, and an empty page at Skip 20 returns false.
        /// </summary>
        private async Task<bool> SearchVendorTypeName(SearchFilterModel filter)
        {
            IList<VendorTypeDto> items = await _vendorTypeService.Search(filter.GetNameFilter());
            if (filter.Skip == 0)
            {
                VendorTypes = new ObservableRangeCollection<NameDto>(items);
            }
            else
            {
                VendorTypes.AddRange(items);
            }

            return items.Any();
        }

        private async Task<bool> SearchCustomerTypeName(SearchFilterModel filter)
        {
            IList<CustomerTypeDto> items = await _customerTypeService.Search(new CustomerTypeFilter(filter.GetNameFilter()));
            if (filter.Skip == 0)
            {
                CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(items);
            }
            else
            {
                CustomerTypes.AddRange(items);
            }

            return items.Any();
        }

        private async Task<bool> SearchPaymentTermbyName(SearchFilterModel filter)
        {
            var items = await _paymentTermService.Search(filter);
            if (filter.Skip == 0)
            {
                PaymentTerms = new ObservableRangeCollection<PaymentTermDto>(items);
            }
            else
            {
                PaymentTerms.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// Cancels pending image uploads one at a time: first the company's own image, then each
        /// customer company image, then each vendor company image.
        /// </summary>
        private async Task CancelInternalAsync()
        {
            await UploadImageViewModel.CancelFileAsync();

            foreach (var company in CustomerCompanyDataViewModel.Items)
            {
                await company.UploadImageViewModel.CancelFileAsync();
            }

            foreach (var company in VendorCompanyDataViewModel.Items)
            {
                await company.UploadImageViewModel.CancelFileAsync();
            }
        }

        private async Task SearchShippingMethodsByNameAsync(string name)
        {
            IList<NameDto> res = await _shippingMethodService.Search(new SearchFilterModel()
            {
                Search = name
            });
            ShippingMethods = new ObservableRangeCollection<NameDto>(res);
        }

        /// <summary>
        /// The current phone list is passed through ViewParams["InputModel"], not through the
        /// dialog argument, which is an empty string.
        /// </summary>
        public async Task OpenNotAllowedPhones()
        {
            ViewParams["InputModel"] = WorkspaceNotAllowedPhones;

            var result = await _navigationExplorer.ShowDialogControl<object, string, PhoneNumbersDialog>(string.Empty);

            // A null result leaves the existing phone list unchanged.
            if (result != null)
            {
                WorkspaceNotAllowedPhones = result;
            }
        }

        /// <summary>
        /// The new preset starts with PresetTimeFrom at DateTime.MinValue. ParentViewModel is set
        /// before Initialize runs.
        /// </summary>
        private void AddPreset()
        {
            var newPresetTime = DependencyLocatorBase.DependencyContainer.Resolve<PresetTimeSettingViewModel>();
            newPresetTime.Model = new PresetTimeSettingDto()
            {
                PresetTimeFrom = DateTime.MinValue
            };

            newPresetTime.ParentViewModel = this;
            // Forget starts initialization without awaiting it, so the preset is added and
            // validated while Initialize may still be running.
            newPresetTime.Initialize().Forget();
            PresetTimes.Add(newPresetTime);
            // Validating DisplayName right away shows the empty row's error at once.
            newPresetTime.Validate(() => newPresetTime.DisplayName);

            // Refreshes command state because CanSave depends on the validity of PresetTimes.
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Every preset is flagged Deleted. Only one that was never saved, meaning it has no Id, is
        /// removed from the list; a saved one stays with Deleted set, and CanSave skips it.
        /// </summary>
        private void DeletePreset(PresetTimeSettingViewModel model)
        {
            model.Deleted = true;
            if (!model.Model.Id.HasValue)
            {
                PresetTimes.Remove(model);
            }

            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Copies the paging, ordering and update-date fields from the generic filter into a
        /// TaxItemFilter limited to TaxType.Tax. SearchId is not copied.
        /// </summary>
        private async Task<bool> SearchTaxByName(SearchFilterModel filter)
        {
            var items = await _taxItemService.Search(new TaxItemFilter()
            {
                Name = filter.Search,
                OrderBy = filter.OrderBy,
                OrderDirection = filter.OrderDirection,
                UpdatedFrom = filter.UpdatedFrom,
                UpdatedTo = filter.UpdatedTo,
                TaxTypes = new List<TaxType>() { TaxType.Tax },
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                TaxItems = new ObservableRangeCollection<TaxItemDto>(items);
            }
            else
            {
                TaxItems.AddRange(items);
            }

            return items.Any();
        }

        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var items = await _warehouseService.Search(filter.GetNameFilter());
            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(items);
            }
            else
            {
                Warehouses.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// Results go to ChartOfAccounts using the shared paging contract.
        /// </summary>
        private async Task<bool> SearchChartOfAccounts(SearchFilterModel filter)
        {
            var items = await _chartOfAccountService.SearchByName(filter, false);
            if (filter.Skip == 0)
            {
                ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(items);
            }
            else
            {
                ChartOfAccounts.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// Limited to Bank chart-of-account types under Asset account types, with ExtendedSearch
        /// on. Skip and Take are not put into the service filter; filter.Skip only decides whether
        /// the results replace or extend BankAccounts.
        /// </summary>
        private async Task<bool> SearchBankAccountByName(SearchFilterModel filter)
        {
            var items = await _chartOfAccountService.SearchByNameWithTypes(new ChartOfAccountFilter()
            {
                Name = filter.Search,
                ChartOfAccountTypes = new List<DefaultChartOfAccountTypes> { DefaultChartOfAccountTypes.Bank },
                Types = new List<DefaultAccountTypes> { DefaultAccountTypes.Asset },
                ExtendedSearch = true
            });
            if (filter.Skip == 0)
            {
                BankAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(items);
            }
            else
            {
                BankAccounts.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// Clears Id and passes the typed name as AddNewSearch so the warehouse editor opens a new
        /// record prefilled with that name.
        /// </summary>
        private void AddNewWarehouse(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            var window = _navigationExplorer.ShowWarehouseEdit();
            // Result is a nullable bool. The new warehouse is selected only when the editor
            // returned true and produced a WarehouseDto output; otherwise the selection is
            // unchanged.
            if (window.Result.HasValue)
            {
                if (window.Result.Value && window.HasOutputResult<WarehouseDto>())
                {
                    SelectedWarehouse = window.GetOutputResult<WarehouseDto>();
                }
            }
        }

        /// <summary>
        /// Copies the warehouse's billing address fields into the shipping address fields. A null
        /// warehouse leaves the current shipping address as it is.
        /// </summary>
        private void SetShippingAddress(WarehouseDto warehouse)
        {
            if (warehouse == null)
            {
                return;
            }

            ShippingAddress = warehouse.BillingAddress;
            ShippingAddressCity = warehouse.BillingAddressCity;
            ShippingAddressCountry = warehouse.BillingAddressCountry;
            ShippingAddressState = warehouse.BillingAddressState;
            ShippingAddressZipCode = warehouse.BillingAddressZipCode;
        }

        /// <summary>
        /// Wait(true) turns on the busy state and the finally block always turns it off. If the
        /// authorization check returns false, the value from GoogleAuthorizationAsync is stored
        /// under ExternalUrl and passed to the authorize dialog. If the check returns true, the
        /// model is set to Google mode with the literal token "Authorized". Any exception is shown
        /// as a warning instead of being rethrown.
        /// </summary>
        private async Task GoogleAuthorize()
        {
            try
            {
                Wait(true);

                var googleAuthorizationService = DependencyLocatorBase.Resolve<IGoogleAuthorizationService>();
                var googleAuthorizationResponse = await googleAuthorizationService.CheckGoogleAuthorizationInformationAsync();

                if (!googleAuthorizationResponse)
                {
                    var googleAuthorizationResult = await googleAuthorizationService.GoogleAuthorizationAsync();

                    ViewParams[DataContextViewParams.ExternalUrl] = googleAuthorizationResult;
                    await _navigationExplorer.ShowDialogControl<string, object, GoogleAuthorizeDialog>((string)ViewParams[DataContextViewParams.ExternalUrl]);
                }
                else
                {
                    Model.SmtpAuthorizationMode = SmtpAuthorizationMode.Google;
                    Model.SmtpAuthorizationToken = "Authorized";
                }
            }
            catch (Exception e)
            {
                _messageDialog.Show(e.Message, MessageType.Warning);
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Only a Yes answer resets the mode to None and clears the token; No keeps the current
        /// authorization.
        /// </summary>
        private void DeleteGoogleAuthorize()
        {
            if (_messageDialog.Show(Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                Model.SmtpAuthorizationMode = SmtpAuthorizationMode.None;
                Model.SmtpAuthorizationToken = null;
            }
        }

        /// <summary>
        /// Follows the same flow as GoogleAuthorize but uses the Microsoft service, sets
        /// Microsoft365 mode on success, and shows the returned address in the same
        /// GoogleAuthorizeDialog.
        /// </summary>
        private async Task MicrosoftAuthorize()
        {
            try
            {
                Wait(true);

                var microsoftAuthorizationService = DependencyLocatorBase.Resolve<IMicrosoftAuthorizationService>();
                var microsoftAuthorizationResponse = await microsoftAuthorizationService.CheckMicrosoftAuthorizationInformationAsync();

                if (!microsoftAuthorizationResponse)
                {
                    var microsoftAuthorizationResult = await microsoftAuthorizationService.MicrosoftAuthorizationAsync();

                    ViewParams[DataContextViewParams.ExternalUrl] = microsoftAuthorizationResult;
                    await _navigationExplorer.ShowDialogControl<string, object, GoogleAuthorizeDialog>((string)ViewParams[DataContextViewParams.ExternalUrl]);
                }
                else
                {
                    Model.SmtpAuthorizationMode = SmtpAuthorizationMode.Microsoft365;
                    Model.SmtpAuthorizationToken = "Authorized";
                }
            }
            catch (Exception e)
            {
                _messageDialog.Show(e.Message, MessageType.Warning);
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// A Yes confirmation resets to None and clears the token; No changes nothing.
        /// </summary>
        private void DeleteMicrosoftAuthorize()
        {
            if (_messageDialog.Show(Dictionary.m_areYouSure, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                Model.SmtpAuthorizationMode = SmtpAuthorizationMode.None;
                Model.SmtpAuthorizationToken = null;
            }
        }

        /// <summary>
        /// Converts the generic filter to a name filter and then to a vendor filter; the paging
        /// contract is the same as in the other searches.
        /// </summary>
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var items = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));
            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(items);
            }
            else
            {
                Vendors.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// The base initialization runs first, and the init manager's result becomes the
        /// initialization result.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            return await _companySettingsInitManager.Init(this);
        }

        /// <summary>
        /// Loads each lookup with the model's current selection so the bound pickers can show the
        /// selected entries. Most lookups search by SearchId, but bank accounts use
        /// DefaultBankAccountAliasName and chart of accounts uses ProvisionalFolio as search text.
        /// The calls are awaited one after another.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await SearchBankAccountByName(new SearchFilterModel()
            {
                Search = Model.DefaultBankAccountAliasName
            });

            await SearchWarehouses(new SearchFilterModel()
            {
                SearchId = Model.DefaultWarehouseId
            });
            await SearchVendorTypeName(new SearchFilterModel()
            {
                SearchId = Model.VendorTypeId
            });
            await SearchCustomerTypeName(new SearchFilterModel()
            {
                SearchId = Model.DefaultCustomerTypeId
            });
            await SearchChartOfAccounts(new SearchFilterModel()
            {
                Search = Model.ProvisionalFolio
            });
            await SearchPaymentTermbyName(new SearchFilterModel()
            {
                SearchId = Model.DefaultPaymentTermId
            });
            await SearchTaxByName(new SearchFilterModel()
            {
                SearchId = Model.DefaultTaxItemId
            });
            await SearchShippingMethodsByName(new SearchFilterModel
            {
                SearchId = Model.DefaultShippingMethodId
            });
            await SearchMarketsByNameAsync(new SearchFilterModel()
            {
                SearchId = Model.MarketId
            });
            // SearchUsers runs three times, once for each stored user id.
            await SearchUsers(new SearchFilterModel()
            {
                SearchId = Model.NotificationMainContactId
            });
            await SearchUsers(new SearchFilterModel()
            {
                SearchId = Model.PurchaseModuleOrderEmailSenderUserId
            });
            await SearchUsers(new SearchFilterModel()
            {
                SearchId = Model.SaleModuleOrderEmailSenderUserId
            });
        }


        /// <summary>
        /// Only service items are returned; search text, Skip and Take go into the
        /// SellingItemFilter constructor.
        /// </summary>
        public async Task<bool> SearchCreditFeeItemsByName(SearchFilterModel filter)
        {
            var items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                ShowOnlyServiceItems = true
            });
            if (filter.Skip == 0)
            {
                CreditCardFeeItems = new ObservableRangeCollection<SellingItemModel>(items);
            }
            else
            {
                CreditCardFeeItems.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// Opens the quick item editor with a Service item prefilled with the typed name. When that
        /// editor returns a saved service item, it is reloaded as a selling item and selected as
        /// the credit card fee item. The method returns true whether or not an item was created.
        /// </summary>
        private async Task<bool> AddNewCreditFeeItemsByName(string value)
        {
            Wait(true);
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = new AddItemDialogModel()
            {
                ItemType = ItemType.Service,
                Name = value
            };
            var sellingItem = _navigationExplorer.ShowQuickItemEdit().GetOutputResult<ItemDto>();
            if (sellingItem != null)
            {
                // An item without an Id or of another type is ignored, so the current selection
                // stays.
                if (sellingItem.Id.HasValue && sellingItem.Type == ItemType.Service)
                {
                    var item = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel()
                    {
                        Ids = new List<long>()
                        {
                            sellingItem.Id.Value
                        }
                    });
                    SelectedCreditCardFeeItem = item;
                }
            }

            Wait(false);
            return true;
        }

        /// <summary>
        /// Passes only for a strictly positive quantity: 0 fails, 1 passes.
        /// </summary>
        private bool ValidateLimitInStockQty()
        {
            return LimitInStockQty > 0;
        }
    }
}
