/*
 * Backs the sale-order editor's lookups and actions. Paged searches for customers, sales reps,
 * payment terms, contact cards, ship-to addresses, truck types, tax items, countries and zones
 * each call a service and load the rows into an observable collection on the view model. Every
 * search replaces its collection when filter.Skip is 0, appends to it for later pages, and returns
 * whether the page held any rows. Dialog-based adders put their inputs into the shared ViewParams
 * dictionary before calling the navigation explorer, then read the dialog's output back. Other
 * handlers act on the selected, non-empty order items, open the item-marker wizard for a dimension
 * group, or save the order and then print a sales receipt.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using DevExpress.Xpf.Docking.Base;
using OMS.Core;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ProductionRequest;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Country;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.SaleOrder;
using OMS.Models.Shared.Taxes;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Schedule;
using OMS.Schedule.Common.Models.Enums;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.View.Core.Models;
using OMS.ViewModels.CartonCBM;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.Schedule.Production.ProductionSchedule.CreateProductionMarkeredRequestPanel.Base.Models;
using OMS.Client.Data;
using OMS.Models.Shared.PaymentTerm;
using NLog;
using DevExpress.XtraReports.UI;
using OMS.ViewModels.Core.Payments;
using OMS.Domain.Models.Customer.ContactCards;
using DevExpress.Mvvm;
using OMS.CashRegister;
using OMS.Domain.Enums.SaleOrder;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
        ICustomerPaymentBasedViewModel,
        IDiscountableOrderModel, ICanAttachFileViewModel, ISaleOrderViewModel
    {
        #region Methods

        #region Private

        /// <summary>
        /// Opens the pieces-per-unit dialog for the selected item, passing its carton CBM rule, any
        /// custom pieces-per-unit and its rate, and applies the dialog's output to the item.
        /// </summary>
        private void ShowPiecesPerUnit()
        {
            if (SelectedOrderItem == null)
            {
                return;
            }

            // A custom value is passed only when the item's pieces per unit differ from its
            // rule's. For example, a rule of 12 with an item value of 10 passes 10, while an item
            // value of 12 passes null. With no rule, any value the item holds counts as custom.
            decimal? customPiecesPerUnit = null;

            if (SelectedOrderItem.PiecesPerUnit is { } && SelectedOrderItem.PiecesPerUnit != SelectedOrderItem.SelectedCartonCBMRule?.PiecesPerUnit)
                customPiecesPerUnit = (decimal)SelectedOrderItem.PiecesPerUnit;

            // The keys are filled before ShowPiecesPerUnitDialog is called, so they are in place
            // when the dialog opens.
            ViewParams["InputModel"] = SelectedOrderItem.SelectedCartonCBMRule;
            ViewParams["CustomPiecesPerUnit"] = customPiecesPerUnit;
            ViewParams["Rate"] = SelectedOrderItem.Rate;

            var result = _navigationExplorer.ShowPiecesPerUnitDialog();

            // Only a confirmed dialog whose output is a PiecesPerUnitResultModel changes the item.
            // A cancelled dialog, or one with any other output, leaves the item as it was.
            if (result.Result == true)
            {
                if (result.OutputResult is PiecesPerUnitResultModel resultModel)
                {
                    SelectedOrderItem.SetPiecePerUnitInfo(resultModel);
                }
            }
        }

        #region SearchCustomersByName

        /// <summary>
        /// Customer names are shown as display names or not, depending on ShowCustomerDisplayName.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var customerDtos = await _customerService.SearchCustomersByName(
                filter,
                showDisplayName: ShowCustomerDisplayName
            );

            // A Skip of 0 marks a new search, so a fresh collection replaces the previous results.
            // Higher skips are further pages of the same search and are appended.
            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(customerDtos);
            }
            else
            {
                Customers.AddRange(customerDtos);
            }

            // True when this page returned at least one customer.
            return customerDtos.Any();
        }

        #endregion

        #region SearchRepByName

        /// <summary>
        /// Inactive representatives are included, so a rep already on an order can still be found
        /// by name.
        /// </summary>
        private async Task<bool> SearchRepByName(SearchFilterModel filter)
        {
            var dtos = await _salesRepresentativeService.Search(filter.GetNameFilter(), showInactive: true);

            // The results are materialised once, so the same rows are used both for loading the
            // list and for the Any check.
            var foundReps = dtos as SalesRepresentativeDto[] ?? dtos.ToArray();

            if (filter.Skip == 0)
            {
                SalesRepresentatives = new ObservableRangeCollection<SalesRepresentativeDto>(foundReps);
            }
            else
            {
                SalesRepresentatives.AddRange(foundReps);
            }

            // After a replace or an append, the default rep is put at the top whenever Contains
            // does not find it in the list. This keeps it selectable even when the typed name does
            // not match it.
            if (SalesRepresentativeDefaultModel != null && !SalesRepresentatives.Contains(SalesRepresentativeDefaultModel))
            {
                SalesRepresentatives.Insert(0, SalesRepresentativeDefaultModel);
            }

            return foundReps.Any();
        }

        #endregion

        #region SearchPaymentTermsByName

        /// <summary>
        /// The search filter is passed to the payment-term service unchanged, paging included.
        /// </summary>
        private async Task<bool> SearchPaymentTermsByName(SearchFilterModel filter)
        {
            var dtos = await _paymentTermService.Search(filter);

            var foundTerms = dtos as PaymentTermDto[] ?? dtos.ToArray();

            if (filter.Skip == 0)
            {
                PaymentTerms = new ObservableRangeCollection<PaymentTermDto>(foundTerms);
            }
            else
            {
                PaymentTerms.AddRange(foundTerms);
            }

            return foundTerms.Any();
        }

        #endregion

        #region Contact for Customer

        /// <summary>
        /// Passes no name, so the contact dialog opens without a prefilled name.
        /// </summary>
        private async Task AddNewCustomerContactCard()
        {
            await AddNewCustomerContactCardForPhone(null);
        }

        /// <summary>
        /// Opens the contact dialog for the customer (name prefilled with the typed text), saves
        /// the new card to the customer and selects it on the order.
        /// </summary>
        private async Task<bool> AddNewCustomerContactCardForPhone(string name)
        {
            // A customer with an Id is required, because both the contact groups and the saved
            // card hang off that Id.
            if (SelectedCustomer?.Id == null)
            {
                return false;
            }

            // The customer's contact groups are awaited before the dialog is shown, so they are
            // already part of its input.
            ViewParams["InputParameter"] = new CustomerCreateContactCardModel
            {
                CustomerId = SelectedCustomer.Id,
                Name = name,
                Groups = await _customerService.LoadContactGroups(SelectedCustomer.Id.Value)
            };

            var result = _navigationExplorer.ShowEditContactDialog().GetOutputResult<CustomerContactCardEditResult>();

            // A dialog that returns no result, or a result without a card, adds nothing and
            // returns false.
            if (result?.ContactCard is not { } model)
            {
                return false;
            }

            // The card is tied to the selected customer. Its Id is then replaced with the one
            // SaveContactCard returns, so the card that gets selected carries its stored Id.
            model.CustomerId = SelectedCustomer.Id;
            model.Id = await _customerService.SaveContactCard(model);

            // The new card is put first and selected, which puts it on the order.
            ContactCardModels.Insert(0, model);
            SelectedContactCardModel = model;

            return true;
        }

        /// <summary>
        /// Lists the selected customer's contact cards filtered by the typed name, with the Phone
        /// and SaleOrder filter flags set. With no customer it returns true and leaves
        /// ContactCardModels as it was.
        /// </summary>
        private async Task<bool> SearchCustomerContactCards(SearchFilterModel filter)
        {
            if (SelectedCustomer == null)
            {
                return true;
            }

            var customerContacts = await _customerService.SearchShortContactCards(new CustomerContactCardFilter
            {
                Phone = true,
                SaleOrder = true,
                CustomerId = SelectedCustomer.Id!.Value,
                Name = filter.Search
            });

            if (filter.Skip == 0)
            {
                ContactCardModels = new ObservableRangeCollection<CustomerContactCardShortModel>(customerContacts);
            }
            else
            {
                ContactCardModels.AddRange(customerContacts);
            }

            return customerContacts.Any();
        }
        #endregion

        #region Customer shipping address

        /// <summary>
        /// Adds a ship-to named by the typed text to the customer's addresses and selects it once
        /// the list is loaded again.
        /// </summary>
        private async Task<bool> AddNewCustomerShippingAddress(string name)
        {
            // Nothing is saved without a customer Id or with a blank name.
            if (SelectedCustomer?.Id == null || string.IsNullOrWhiteSpace(name))
            {
                return false;
            }

            // The new address is sent as a one-element list carrying only the customer and the
            // name.
            var saved = await _customerService.SaveCustomerAddreses(new List<CustomerAddressDto>
            {
                new CustomerAddressDto { CustomerId = SelectedCustomer.Id, Name = name }
            });

            if (!saved)
            {
                return false;
            }

            // The first page of up to 20 addresses matching the name is loaded again, which
            // replaces ShippingAddresses. The first address whose name equals the typed text is
            // then selected. If several share that name, the first one returned wins. If none is
            // on that page, the selection becomes null.
            await SearchCustomerShippingAddress(new SearchFilterModel { Search = name, Skip = 0, Take = 20 });
            SelectedShippingAddress = ShippingAddresses.FirstOrDefault(x => x.Name == name);

            return true;
        }

        private async Task<bool> SearchCustomerShippingAddress(SearchFilterModel filter)
        {
            // Without a customer the address list is emptied, so addresses of a previously chosen
            // customer don't remain.
            if (SelectedCustomer?.Id == null)
            {
                ShippingAddresses = new ObservableRangeCollection<CustomerAddressDto>();
                return false;
            }

            var customersAddresses = await _customerService.SearchExtendedShippingAddresses(
                SelectedCustomer.Id.Value,
                filter
            );

            if (filter.Skip == 0)
            {
                ShippingAddresses = new ObservableRangeCollection<CustomerAddressDto>(customersAddresses);
            }
            else
            {
                ShippingAddresses.AddRange(customersAddresses);
            }

            return customersAddresses.Any();
        }

        #endregion

        /// <summary>
        /// Loads a page of truck types by name and keeps the current truck-type selection pointing
        /// at an entry of the reloaded list.
        /// </summary>
        public async Task<bool> SearchTruckTypesByName(SearchFilterModel filter)
        {
            // The selected Id is read before the list is reloaded. The selection can then be
            // matched by Id against the new rows rather than by the old object.
            var selectedTruckTypeId = TruckType?.Id;

            // A null filter returns true without searching or touching the list.
            if (filter == null)
            {
                return true;
            }

            var dtos = await _truckTypeService.Search(
                new NameFilter
                {
                    Name = filter.Search,
                    Skip = filter.Skip,
                    Take = filter.Take
                });

            var foundTruckTypes = dtos as NameDto[] ?? dtos.ToArray();

            if (filter.Skip == 0)
            {
                TruckTypes = new ObservableRangeCollection<NameDto>(foundTruckTypes);
            }
            else
            {
                TruckTypes.AddRange(foundTruckTypes);
            }

            // Reassigns the selection to the list entry with the same Id. For example, with Id 5
            // selected and no row 5 on the loaded pages, TruckType becomes null.
            if (selectedTruckTypeId != null)
            {
                TruckType = TruckTypes.FirstOrDefault(x => x.Id == selectedTruckTypeId);
            }

            return foundTruckTypes.Any();
        }

        /// <summary>
        /// The Id key is cleared and the typed text is passed as AddNewSearch before the zone
        /// dialog opens.
        /// </summary>
        private void AddZone(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;

            var result = _navigationExplorer.ShowZoneEditDialog();

            if (result.Result == true)
            {
                var resultDto = result.GetOutputResult<ZoneDto>();

                // A zone saved as inactive is not put on the order. Otherwise ShippingZone gets a
                // NameDto built from the saved zone's Id and Name.
                if (resultDto.Inactive)
                {
                    return;
                }

                ShippingZone = new NameDto
                {
                    Id = resultDto.Id,
                    Name = resultDto.Name
                };
            }
        }

        /// <summary>
        /// Works like AddZone, but the confirmed dialog's NameDto is assigned to Country directly,
        /// with no inactive check.
        /// </summary>
        private void AddCountry(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;

            var result = _navigationExplorer.ShowCountryEditDialog();

            if (result.Result == true)
            {
                var resultDto = result.GetOutputResult<NameDto>();

                Country = resultDto;
            }
        }

        #region Tax item

        /// <summary>
        /// The name, ordering, update range and paging come from the lookup's filter. The results
        /// are always limited to active tax items of the Inventory tax type.
        /// </summary>
        private async Task<bool> SearchTaxItemsByName(SearchFilterModel filter)
        {
            var dtos = await _taxItemsProvider.SearchTaxItemsByName(new TaxItemFilter
            {
                Name = filter.Search,
                OrderBy = filter.OrderBy,
                OrderDirection = filter.OrderDirection,
                UpdatedFrom = filter.UpdatedFrom,
                UpdatedTo = filter.UpdatedTo,
                ActiveState = ActiveState.Active,
                TaxTypes = new List<TaxType>
                {
                    TaxType.Inventory
                },
                Skip = filter.Skip,
                Take = filter.Take
            });

            var foundTaxItems = dtos as TaxItemDto[] ?? dtos.ToArray();

            if (filter.Skip == 0)
            {
                TaxItems = new ObservableRangeCollection<TaxItemDto>(foundTaxItems);
            }
            else
            {
                TaxItems.AddRange(foundTaxItems);
            }

            return foundTaxItems.Any();
        }

        #endregion

        /// <summary>
        /// Flags each selected, non-empty item as having its description set for the customer. The
        /// items are copied with ToList before the loop runs.
        /// </summary>
        private void LinkDescriptionToCustomer()
        {
            foreach (var item in OrderItems.Where(x => !x.IsEmptyItem && x.Selected).ToList())
            {
                item.IsCustomerDescriptionSet = true;
            }
        }

        /// <summary>
        /// Items are updated one after another, each awaiting SetItemLastPrice before the next
        /// starts.
        /// </summary>
        private async Task SetLastPrice()
        {
            foreach (var item in OrderItems.Where(x => !x.IsEmptyItem && x.Selected))
            {
                await item.SetItemLastPrice();
            }
        }

        /// <summary>
        /// Setting the last price needs a selected customer.
        /// </summary>
        private bool CanSetLastPrice()
        {
            if (SelectedCustomer == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets LinkToCustomer on the model of each selected, non-empty item.
        /// </summary>
        private void LinkToCustomer()
        {
            foreach (var item in OrderItems.Where(x => !x.IsEmptyItem && x.Selected))
            {
                item.Model.LinkToCustomer = true;
            }
        }

        /// <summary>
        /// Enabled when at least one non-empty item is selected.
        /// </summary>
        private bool CanLinkToCustomer()
        {
            if (OrderItems.Any(x => !x.IsEmptyItem && x.Selected))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The CountryDto results go into a collection of NameDto, which compiles only because
        /// CountryDto is a NameDto.
        /// </summary>
        private async Task<bool> SearchCountries(SearchFilterModel filter)
        {
            var countries = await _countryService.Search(filter);
            var foundCountries = countries as CountryDto[] ?? countries.ToArray();

            if (filter.Skip == 0)
            {
                Countries = new ObservableRangeCollection<NameDto>(foundCountries);
            }
            else
            {
                Countries.AddRange(foundCountries);
            }

            return foundCountries.Any();
        }

        /// <summary>
        /// Only active zones are searched, using the name filter built from the lookup's filter.
        /// </summary>
        private async Task<bool> SearchZones(SearchFilterModel filter)
        {
            var dtos = await _zoneService.SearchByName(new ZoneFilter(filter.GetNameFilter(), ActiveState.Active));

            var foundZones = dtos as NameDto[] ?? dtos.ToArray();

            if (filter.Skip == 0)
            {
                Zones = new ObservableRangeCollection<NameDto>(foundZones);
            }
            else
            {
                Zones.AddRange(foundZones);
            }

            return foundZones.Any();
        }

        private void ShowCustomerQuickView()
        {
            // The quick view needs a customer Id and is skipped without one.
            if (SelectedCustomer?.Id == null)
            {
                return;
            }

            CustomerQuickViewDetailedPanel.Show(SelectedCustomer.Id.Value);
        }

        #region ItemMarker

        /// <summary>
        /// Opens the wizard with only an item set preselected and no order item.
        /// </summary>
        public void ShowItemMarkerWizard(long? itemSetId)
        {
            ShowItemMarkerWizardInternal(null, itemSetId);
        }

        /// <summary>
        /// Returns true only when the order has a status that is not New, InProductionProcessing,
        /// Stored, EditOrder, Completed, Void or QuoteToOrder, and that IsShipped does not report
        /// as shipped. With no status it returns false.
        /// </summary>
        private bool CanShowItemMarkerWizard(SaleOrderItemViewModel item)
        {
            if (SalesOrderStatus.HasValue)
                return SalesOrderStatus != SaleOrderStatus.New
                    && SalesOrderStatus != SaleOrderStatus.InProductionProcessing
                    && SalesOrderStatus != SaleOrderStatus.Stored
                    && SalesOrderStatus != SaleOrderStatus.EditOrder
                    && SalesOrderStatus != SaleOrderStatus.Completed
                    && !SalesOrderStatus.IsShipped()
                    && SalesOrderStatus != SaleOrderStatus.Void
                    && SalesOrderStatus != SaleOrderStatus.QuoteToOrder;

            return false;
        }

        private void ShowItemMarkerWizard(SaleOrderItemViewModel saleOrderItem)
        {
            ShowItemMarkerWizardInternal(saleOrderItem, null);
        }

        /// <summary>
        /// The order's warehouse is copied to the wizard before Show is called. The default tab
        /// follows OpenItemListTabByDefaultOnWizardPanel. Given an item, the wizard gets that
        /// item's dimension group and the rows below it. Given only itemSetId, it gets that set
        /// preselected. Given neither, it gets only the default tab.
        /// </summary>
        private void ShowItemMarkerWizardInternal(SaleOrderItemViewModel saleOrderItem = null, long? itemSetId = null)
        {
            SaleOrderMarkerWizardPanelViewModel.Warehouse = Warehouse;

            var input = new CreateProductionMarkeredRequestPanelInputModel
            {
                DefaultTab = OpenItemListTabByDefaultOnWizardPanel
                    ? CreateProductionMarkeredRequestTabs.ItemListPanel
                    : CreateProductionMarkeredRequestTabs.DimensionGroupPanel,
            };

            if (saleOrderItem != null)
            {
                var dimensionGroupItems = GetDimensionGroupItems(saleOrderItem, false);

                input.ItemUniqueIdentifier = saleOrderItem.Model?.InternalUniqueId;
                input.DimensionGroup = saleOrderItem.DimensionsGroup;
                input.SelectedItemSetId = saleOrderItem.DimensionsGroup?.SelectedItemSetId;

                // Canceled rows are left out. Each remaining row gives its item Id and ordered
                // quantity, and is disabled when its quantity can't be edited.
                input.Items = dimensionGroupItems
                    .Where(x => x.Status != SaleOrderItemStatus.Canceled)
                    .Select(x =>
                        new ItemMarkerWizardResultItemModel
                        {
                            Id = x.SelectedItemShortModel!.Id,
                            Qty = x.Ordered,
                            IsDisabled = !x.CanEditQty
                        })
                    .ToList();
            }
            else if (itemSetId != null)
            {
                input.SelectedItemSetId = itemSetId;
            }

            SaleOrderMarkerWizardPanelViewModel.Show(input);
        }

        /// <summary>
        /// Collects the rows that belong to the group starting below saleOrderItem, sorted by their
        /// Index.
        /// </summary>
        private IList<SaleOrderItemViewModel> GetDimensionGroupItems(
            SaleOrderItemViewModel saleOrderItem,
            bool withChildren
        )
        {
            var list = new List<SaleOrderItemViewModel>();

            // The walk starts at the row after the given item. If the item is not in OrderItems,
            // IndexOf gives -1 and the walk starts at the top.
            for (var i = OrderItems.IndexOf(saleOrderItem) + 1; i < OrderItems.Count; i++)
            {
                var item = OrderItems[i];

                // Empty rows and rows without a chosen item are skipped before the subtotal check.
                // Because of that, a subtotal row of that kind does not end the walk.
                if (item.IsEmptyItem || item.SelectedItemShortModel == null)
                {
                    continue;
                }

                // Sub-item rows are added only when withChildren is true. The rows are still
                // walked, so a sub-item subtotal row still ends the group.
                if (withChildren || !(item is SaleOrderGroupSubItemViewModel))
                {
                    list.Add(item);
                }

                // The first qualifying subtotal row is added and then ends the group. For example,
                // rows A, sub-item, B, subtotal, C give A, B and the subtotal when withChildren is
                // false, and C is never reached.
                if (item.IsSubtotal)
                {
                    break;
                }
            }

            // The rows are ordered by their Index property, not by their position in OrderItems.
            return list.OrderBy(x => x.Index).ToList();
        }

        #endregion

        /// <summary>
        /// Paying is allowed when cash plus applied credit, with a missing credit amount counted as
        /// 0, exceeds RealApplied. For example, 100 cash and 20 credit against 90 applied leaves
        /// 30, so paying is allowed. Against 120 applied it leaves 0, so it is not.
        /// </summary>
        private bool CanPaySaleOrder()
        {
            if (PaymentPanel?.PaymentViewModel == null)
            {
                return false;
            }

            var total = PaymentPanel.PaymentViewModel.RealCash
                        + (PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.AmountApplied ?? 0);

            return total - PaymentPanel.PaymentViewModel.RealApplied > 0;
        }

        /// <summary>
        /// The payment on the panel is saved with the order (the quote save for a not-processed
        /// order, the processed save otherwise); once the save went through, the sales receipt is
        /// printed.
        /// </summary>
        private async Task PaySaleOrder()
        {
            // The check is repeated, so a direct call saves nothing when no amount is left to
            // apply.
            if (!CanPaySaleOrder())
            {
                return;
            }

            // Printing runs only after the payment has been saved successfully.
            if (!(IsNotProcessed ? await _saleOrderSaveManager.QuickSaveQuote(null) : await Save(null, SaveSaleOrderNextAction.Refresh)))
            {
                return;
            }

            await PrintSalesReceiptInternal(null);
        }

        /// <summary>
        /// Refreshes through RefreshDataInternal and returns its task.
        /// </summary>
        private Task RefreshData()
        {
            return RefreshDataInternal();
        }

        /// <summary>
        /// Customer transactions need a selected customer that has an Id.
        /// </summary>
        private bool CanOpenCustomerTransactions()
        {
            if (SelectedCustomer == null)
            {
                return false;
            }

            return SelectedCustomer.Id != null;
        }

        #endregion

        #endregion
    }
}
