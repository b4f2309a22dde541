/*
 * Backs the credit card, ACH, account-lock and past-due panels of the customer editor, along with
 * account number uniqueness, price level confirmation, LTL payment term search and sales tax
 * lookups. Card panels get a param model whose UpdateAction and DeleteAction point back to
 * UpdateCreditCard and DeleteCreditCard. Those methods keep the CreditCards list in step and then
 * ask the merchant service how ready the changed card is. The search methods share one paging
 * pattern: a Skip of zero replaces the bound collection, a larger Skip appends to it, and the
 * result tells whether the page had any rows. While _returnCreditCard is set, UpdateCreditCard
 * records the first card saved in _newCreditCard.
 */
using DevExpress.Data.Extensions;
using DevExpress.Mvvm;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using NLog;
using OMS.Controls;
using OMS.Domain.Base;
using OMS.Domain.Models;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Schedule;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Taxes;
using OMS.Remote.Services.Payment;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Payment;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Address;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Customer.CustomerEditViewModel.Contacts;
using OMS.ViewModels.Customer.CustomerEditViewModel.DialogModels;
using OMS.ViewModels.Customer.Interfaces;
using OMS.ViewModels.Schedule;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Customer.CustomerEditViewModel
{
    /// <summary>
    /// Class CustomerEditViewModel.
    /// </summary>
    /// <seealso cref="OMS.ViewModels.Core.Base.EditViewModel{OMS.Domain.Models.Customer.CustomerFullInfo}" />
    public partial class CustomerEditViewModel : EditViewModel<CustomerFullInfo>, IContainsAddressesViewModel, ICustomerPhoneNumberValidationViewModel, IContactCardEditViewModel
    {

        #region Company Account Number

        /// <summary>
        /// Holds the value of the latest uniqueness request. For example, if "A1" is sent and then
        /// "A12", a late reply for "A1" finds "A12" here and is dropped.
        /// </summary>
        private string _lastAccountNoChecked;

        /// <summary>
        /// Runs as async void, so a failure in the uniqueness lookup is not observed by any caller.
        /// Only the result for the most recently requested value sets the flag.
        /// </summary>
        private async void CheckAccountNoUnique(string value)
        {
            // Set before the await, so a request started while an earlier lookup is still running
            // wins the comparison below.
            _lastAccountNoChecked = value;
            if (string.IsNullOrEmpty(value) == false)
            {
                var isUnique = await _customerService.AccountNumberUnique(Model.Id, value);
                if (_lastAccountNoChecked == value)
                {
                    IsAccountNumberUnique = isUnique;
                }
            }
            else
            {
                // An empty value counts as unique without a service call. Because the field is now
                // empty, any reply still pending is dropped.
                IsAccountNumberUnique = true;
            }
        }
        #endregion

        #region Credit Card

        /// <summary>
        /// Supplies no Model and no DeleteAction, so the panel starts with an empty card that can
        /// only be saved. Saving comes back through UpdateCreditCard.
        /// </summary>
        private void AddCreditCard()
        {
            var cardModel = new CustomerCreditCardParamModel
            {
                CustomerId = Model.Id,
                UpdateAction = UpdateCreditCard
            };
            DetailedPanelTitle = Resources.Dictionary.t_addCreditCard;
            CreditCardDetailPanelViewModel.Show(cardModel);
        }

        /// <summary>
        /// Gates the add command, so cards can be added only while an active merchant exists.
        /// </summary>
        private bool CanAddCreditCard()
        {
            return HasActiveMerchant;
        }

        private void TemporaryPastDueOverride()
        {
            PastDueOverrideDetailPanelViewModel.Show(Model.Id);
        }

        /// <summary>
        /// A customer with no Id has no account to lock, so the command does nothing.
        /// </summary>
        private void ManageAccountLock()
        {
            if(Model.Id.HasValue == false)
            {
                return;
            }

            AccountLockManagementPanel.Show(Model.Id.Value);
        }

        /// <summary>
        /// A null command parameter is ignored. Only an existing card gets a DeleteAction, which
        /// lets the panel remove it through DeleteCreditCard.
        /// </summary>
        private void EditCreditCard(CustomerCreditCardListItemViewModel model)
        {
            if (model == null)
                return;

            var cardModel = new CustomerCreditCardParamModel
            {
                CustomerId = Model.Id,
                Model = model.Model,
                UpdateAction = UpdateCreditCard,
                DeleteAction = DeleteCreditCard
            };

            DetailedPanelTitle = Resources.Dictionary.t_editCreditCard;
            
            CreditCardDetailPanelViewModel.Show(cardModel);
        }

        private void EditAchAccount(CustomerAchAccountViewModel viewModel)
        {
            // With no view model, the panel opens for a new, empty ACH account. No update callback
            // is passed here.
            var achAccountModel = viewModel?.Model ?? new OMS.Models.Shared.Customer.CustomerAchAccountModel();

            var model = new CustomerAchAccountParamModel
            {
                CustomerId = Model.Id,
                Model = achAccountModel.DeepClone()
            };

            CustomerAchAccountEditPanelViewModel.Show(model);
        }

        private void UpdateCreditCard(CustomerCreditCardModel model)
        {
            var card = CreditCards.FirstOrDefault(x => x.Model.Id == model.Id);
            // A card whose CustomerId is not this customer, now flagged NotShareToChild, is taken
            // out of this customer's list rather than updated.
            if (model.NotShareToChild && card != null && card.Model.CustomerId != Model.Id && card.Id.HasValue)
            {
                CreditCards.Remove(card);
                return;
            }
                
            if (card != null)
            {
                card.Model = model;
                // Model is replaced in place, so a change notification is raised to make bindings
                // reread the item.
                card.RaisePropertyChanged();
            }
            else
            {
                // A new list item comes from the container and is initialized before its Model is
                // assigned.
                card = DependencyLocatorBase.DependencyContainer.Resolve<CustomerCreditCardListItemViewModel>();
                card.Initialize();
                card.Model = model;
                CreditCards.Add(card);
            }
            // Not awaited, so the list update does not wait on the service, and a failure in the
            // readiness call is not observed here. Only this one card is queried.
            _ = RefreshCreditCardCoverage(new[] { card });
            // Only the first card saved while _returnCreditCard is set is kept, because
            // _newCreditCard must still be null.
            if(_returnCreditCard && _newCreditCard == null)
            {
                _newCreditCard = model;
            }
        }

        /// <summary>
        /// Follows the same matching, removal and add rules as UpdateCreditCard, but asks for no
        /// merchant readiness.
        /// </summary>
        private void UpdateAchAccountCard(CustomerCreditCardModel model)
        {
            var card = CreditCards.FirstOrDefault(x => x.Model.Id == model.Id);
            if (model.NotShareToChild && card != null && 
                card.Model.CustomerId != Model.Id && card.Id.HasValue)
            {
                CreditCards.Remove(card);
                return;
            }
                
            if (card != null)
            {
                card.Model = model;
                card.RaisePropertyChanged();
            }
            else
            {
                card = DependencyLocatorBase.DependencyContainer.Resolve<CustomerCreditCardListItemViewModel>();
                card.Initialize();
                card.Model = model;
                CreditCards.Add(card);
            }

            if (_returnCreditCard && _newCreditCard == null)
            {
                _newCreditCard = model;
            }
        }

        /// <summary>
        /// Derives each card's status from its merchant rows. With 3 rows: 3 ready gives null, 1
        /// ready gives Partial, 0 ready gives None. A card with no rows also gets null. Items
        /// without an Id, or a null reply, leave their status as it was.
        /// </summary>
        private async Task RefreshCreditCardCoverage(IList<CustomerCreditCardListItemViewModel> items)
        {
            var ids = items.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            if (ids.Count == 0)
                return;

            var statuses = await _merchantPaymentService.GetCardReadiness(ids);
            if (statuses == null)
                return;

            foreach (var item in items)
            {
                if (!item.Id.HasValue)
                    continue;

                var rows = statuses.Where(x => x.CreditCardId == item.Id.Value).ToList();
                if (rows.Count == 0)
                {
                    item.CoverageStatus = null;
                    continue;
                }

                var ready = rows.Count(x => x.IsReady);
                item.CoverageStatus = ready == rows.Count
                    ? (OMS.ViewModels.Core.Helpers.CardMerchantReadinessStatus?)null
                    : (ready == 0 ? OMS.ViewModels.Core.Helpers.CardMerchantReadinessStatus.None : OMS.ViewModels.Core.Helpers.CardMerchantReadinessStatus.Partial);
            }
        }

        /// <summary>
        /// Saved cards are matched by Id. Unsaved ones have no Id, so they are compared to the
        /// given model with ==. If no card matches, nothing happens.
        /// </summary>
        private void DeleteCreditCard(CustomerCreditCardModel model)
        {
            CustomerCreditCardListItemViewModel card = null;
            if (model.Id.HasValue)
            {
                card = CreditCards.FirstOrDefault(x => x.Model.Id == model.Id);
            }
            else
            {
                card = CreditCards.FirstOrDefault(x => x.Model == model);
            }

            if (card != null)
                CreditCards.Remove(card);
        }

        #endregion
        #region Price Levels & Terms
        /// <summary>
        /// Runs as async void. When there is no starting price level, the change is accepted
        /// without a dialog.
        /// </summary>
        private async void SetSelectedPriceLevel(NameModel value)
        {
            if (_initialPriceLevel == null)
                return;
            var updateResult =
                await new DialogControl<ChangeCustomerPriceLevelOutputParam>(
                    typeof(UserControls.Customer.Dialogs.ChangeCustomerPriceLevelDialogControl))
                    .ShowDialog(new ChangeCustomerPriceLevelInputParam
                    {
                        OldPriceLevel = _initialPriceLevel.Name,
                        NewPriceLevel = value?.Name
                    });

            if (updateResult != null)
            {
                // A confirmed dialog records how existing prices should follow the new level.
                Model.PaymentSettings.UpdateCustomerPriceType = updateResult.UpdatePriceType;
            }
            else
            {
                // A cancelled dialog returns null. The initial level is restored and
                // SelectedPriceLevel is raised, so the selector shows the old level again.
                Model.PaymentSettings.PriceLevel = _initialPriceLevel;
                RaisePropertyChanged(() => SelectedPriceLevel);
            }
        }


        /// <summary>
        /// Returns true when the page had any rows. The append branch relies on an earlier Skip of
        /// zero call having created LtlPaymentTerms.
        /// </summary>
        private async Task<bool> SearchLtlPaymentTermsByName(SearchFilterModel filter)
        {
            var ltlPaymentTermsList = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter
            {
                DictionaryType = DynamicDictionaryType.LtlPaymentTerm,
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                LtlPaymentTerms = new ObservableRangeCollection<DynamicDictionaryItemDto>(ltlPaymentTermsList);
            }
            else
            {
                LtlPaymentTerms.AddRange(ltlPaymentTermsList);
            }

            return ltlPaymentTermsList.Any();
        }

        private void CheckLtlPaymentSettings()
        {
            // Only the exact value "3rd Party" shows the third-party shipping address. Any other
            // value, including a null term, hides it.
            if (LtlPaymentTerm?.Value == "3rd Party")
            {
                ShowThirdPartyShippingAddress = true;
            }
            else
            {
                ShowThirdPartyShippingAddress = false;
            }
        }

        #endregion

        #region Tax Item/Tax Code

        /// <summary>
        /// Both commands are obtained through GetAsyncCommand and run the search methods below.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchTaxCodesByNameCommand =>
            GetAsyncCommand(() => SearchTaxCodesByNameCommand, SearchTaxCodesByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchTaxItemsByNameCommand =>
            GetAsyncCommand(() => SearchTaxItemsByNameCommand, SearchTaxItemsByName);

        /// <summary>
        /// These setters raise no change notification, so the search methods call
        /// RaisePropertyChanged after replacing a collection.
        /// </summary>
        public ObservableRangeCollection<TaxCodeDto> TaxCodes { get => _taxCodes; private set => _taxCodes = value; }

        public TaxCodeDto SelectedTaxCode { get => _selectedTaxCode; private set => _selectedTaxCode = value; }

        public ObservableRangeCollection<TaxItemDto> TaxItems { get => _taxItems; private set => _taxItems = value; }

        public TaxItemDto SelectedTaxItem { get => _selectedTaxItem; private set => _selectedTaxItem = value; }

        /// <summary>
        /// Reads and writes Model.VariableTax directly; no value is kept in the view model.
        /// </summary>
        public bool VariableTax { get => Model.VariableTax; set => Model.VariableTax = value; }

        public bool SupportTax { get; set; }

        /// <summary>
        /// The service is given only the search text and returns every match at once, so only the
        /// first page loads results and later pages report that nothing more follows.
        /// </summary>
        private async Task<bool> SearchTaxCodesByName(SearchFilterModel filter)
        {
            if (filter.Skip > 0)
                return false;

            var taxCodes = await _taxCodeService.Search(filter.Search);

            if (filter.Skip == 0)
            {
                TaxCodes = new ObservableRangeCollection<TaxCodeDto>(taxCodes);
                RaisePropertyChanged(() => TaxCodes);
            }
            else
            {
                TaxCodes.AddRange(taxCodes);
            }

            return taxCodes.Any();
        }

        private async Task<bool> SearchTaxItemsByName(SearchFilterModel filter)
        {
            // Whatever the filter asks, only active items of the sales tax type are searched.
            // Name, ordering, update range and paging come from the filter.
            var taxItemList = await _taxItemService.Search(new TaxItemFilter
            {
                Name = filter.Search,
                OrderBy = filter.OrderBy,
                OrderDirection = filter.OrderDirection,
                UpdatedFrom = filter.UpdatedFrom,
                UpdatedTo = filter.UpdatedTo,
                ActiveState = ActiveState.Active,
                TaxTypes = new List<TaxType> { TaxType.SalesTax },
                Skip = filter.Skip,
                Take = filter.Take,
            });

            if (filter.Skip == 0)
            {
                TaxItems = new ObservableRangeCollection<TaxItemDto>(taxItemList);
                RaisePropertyChanged(() => TaxItems);
            }
            else
            {
                TaxItems.AddRange(taxItemList);
            }

            return taxItemList.Any();
        }

        /// <summary>
        /// Loads the selected tax code and tax item of the customer.
        /// </summary>
        private async Task<bool> LoadSalesTaxSettings()
        {
            // Each lookup runs only when the customer has that Id. The method returns true in
            // every case that does not throw.
            if (Model.TaxCodeId != null)
            {
                var taxCode = await _taxCodeService.Get(Model.TaxCodeId.Value);
                SelectedTaxCode = taxCode;
            }

            if (Model.TaxItemId != null)
            {
                var taxItem = await _taxItemService.Get(Model.TaxItemId.Value);
                SelectedTaxItem = taxItem;
            }

            return true;
        }

        #endregion


        /// <summary>
        /// Explicit interface members forward to the view model's own Id. The phone validation
        /// interface gets read-only access.
        /// </summary>
        long? IContainsAddressesViewModel.Id { get => Id; set => Id = value; }
        long? IIdModel.Id { get => Id; set => Id = value; }

        long? ICustomerPhoneNumberValidationViewModel.Id => Id;
        /// <summary>
        /// Shared by all instances: eight customer info types, from Core to Parentship.
        /// </summary>
        private static readonly List<CustomerInfoType> _defaultTypes = new List<CustomerInfoType>
        {
            CustomerInfoType.Core,
            CustomerInfoType.Email,
            CustomerInfoType.Phone,
            CustomerInfoType.Secondary,
            CustomerInfoType.Pricing,
            CustomerInfoType.CreditCard,
            CustomerInfoType.ACH,
            CustomerInfoType.Parentship
        };
        /// <summary>
        /// Reads Model.Id.Value, so calling it for a customer without an Id throws
        /// InvalidOperationException.
        /// </summary>
        private bool IsCurrentCustomerAccount(OMS.Models.Shared.Customer.Hold.AccountLock.AffectedAccountDto account) => account.CustomerId == Model.Id.Value;
        private bool IsShipToZoneChanged(AddressItemViewModel x)
        {
            // An address with no saved Id, or one missing from _originalShipToZoneById, is
            // reported as unchanged.
            if (x.Model?.Id == null || !_originalShipToZoneById.TryGetValue(x.Model.Id.Value, out var originalZoneId))
            {
                return false;
            }

            // A stored zone Id compared with a now-null Zone counts as a change.
            return originalZoneId != x.Model.Zone?.Id;
        }
    }
}
