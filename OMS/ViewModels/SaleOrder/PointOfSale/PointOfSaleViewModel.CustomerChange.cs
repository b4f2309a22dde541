/*
 * Point-of-sale order view model behaviour for switching customers and related order state:
 * editing the order note, checking the ship-to address, refreshing the customer PO requirement,
 * column visibility, delivery warehouses, cash register binding and order-level discount
 * spreading. A customer change goes through ChangeSelectedCustomer, which compares the new
 * customer with _savedCustomer, may ask whether to reprice or keep payments, and can revert the
 * selection. After a change is accepted, it may reprice items, call SetCustomer and look up the
 * shipping zone from the default address. _savedCustomer and _selectedCustomer are the shared
 * state that decides whether a later change counts as a real switch. Notes, Model and the payment
 * panel are read and changed in place.
 */
using NLog;
using OMS.CashRegister;
using OMS.Core.Base;
using OMS.Core.Base.Security;
using OMS.Domain;
using OMS.Domain.Models.Discount;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.SaleOrders;
using OMS.Measurements;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.SpecialOrder;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Quoting;
using OMS.Quoting.Models;
using OMS.Reports;
using OMS.Reports.Client;
using OMS.Resources;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Models.Address;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.View.Core;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.PointOfSale.Models;
using OMS.UserControls.Orders.SaleOrder.PointOfSale;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using SimpleInjector;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using Microsoft.VisualStudio.Threading;
using System.Windows.Controls;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

public partial class PointOfSaleViewModel : BaseOrderViewModel<SaleOrderModel, SaleOrderItemModel, PointOfSaleItemViewModel>, ICustomerPaymentBasedViewModel, IPaymentBasedViewModel, IDiscountableOrderModel, IDiscountableOrder, IDiscountable, ISaleOrderViewModel, IBaseViewModel, IQuickSaveOrderViewModel, ICalculateOrderTotal
{

    private async Task SaleOrderActionsManagerPanelSaved()
    {
        // The result comes from ViewParams under the ActionsManagerResult key. A missing or empty
        // list does nothing, and only the first action's NextAction decides what happens.
        List<ActionModel> list = ViewParams.Get<IEnumerable<ActionModel>>("ActionsManagerResult")?.ToList();
        if (list != null && list.Any())
        {
            switch (list.First()?.NextAction)
            {
                case ActionsManagerNextAction.Save:
                case ActionsManagerNextAction.OrderAllTransfers:
                    {
                        // Model.Id must have a value here, because .Value is read before the order
                        // is reopened.
                        long num = Model.Id.Value;
                        // Reopens the current order by its Id once the transfers have been
                        // ordered or the order has been converted to draft.
                        await PosParentViewModel.OpenOrder(num);
                        break;
                    }
            }
        }
    }

    private async Task OpenNotesDialog()
    {
        // Only one note with the Order reference type is handled here. Other notes in Notes are left
        // alone.
        OrderNoteModel orderNoteModel = Notes?.FirstOrDefault((OrderNoteModel x) => x.NoteReferenceType == NoteReferenceType.Order);
        // Captured before the dialog opens, because it decides afterwards whether the edited note
        // is added as new or replaces the existing one.
        bool isEmptyNote = orderNoteModel == null;
        EditPosNotesDialogModel editPosNotesDialogModel;
        // When updates are not allowed, the dialog receives only the order Id and no input model.
        if (!IsAllowUpdate)
        {
            base.ViewParams["Id"] = Model.Id;
        }
        else
        {
            if (orderNoteModel == null)
            {
                // A new note takes its visibility from company settings. When
                // MakeNotesNotToAllByDefaultOnPos is true, the note is Internal and not ToAll;
                // otherwise it is ToAll and not Internal.
                CompanySettingsDto companySettingsDto = await _companySettingsProvider.Get();
                orderNoteModel = new OrderNoteModel
                {
                    EntityType = BusinessObjectType.Order,
                    NoteReferenceType = NoteReferenceType.Order,
                    ToAll = !companySettingsDto.MakeNotesNotToAllByDefaultOnPos,
                    Internal = companySettingsDto.MakeNotesNotToAllByDefaultOnPos
                };
            }
            base.ViewParams["InputModel"] = new EditPosNotesDialogModel
            {
                Note = orderNoteModel
            };
        }
        // The result is cast with as, so a dialog that returns anything other than an
        // EditPosNotesDialogModel leaves NoteText and Notes unchanged.
        editPosNotesDialogModel = (await new DialogControl<object>(typeof(PosNotesDialog)).ShowDialog<object>(null, "Order Note") as EditPosNotesDialogModel);
        if (editPosNotesDialogModel != null)
        {
            // Saving empty text deletes the existing Order note and restores the default label. An
            // empty text on a note that never existed changes nothing.
            if (string.IsNullOrEmpty(editPosNotesDialogModel.Note.Text))
            {
                if (!isEmptyNote)
                {
                    NoteText = OMS.Resources.Dictionary.m_OrderNote;
                    ObservableCollection<OrderNoteModel> notes = Notes;
                    notes.RemoveAt(notes.IndexOf(Notes.FirstOrDefault((OrderNoteModel x) => x.NoteReferenceType == NoteReferenceType.Order)));
                }
            }
            else
            {
                NoteText = editPosNotesDialogModel.Note.Text;
                if (isEmptyNote)
                {
                    Notes.Add(editPosNotesDialogModel.Note);
                }
                else
                {
                    // The existing Order note is replaced at its own index, so its position in
                    // Notes is kept.
                    int index = Notes.IndexOf((Notes?.FirstOrDefault((OrderNoteModel x) => x.NoteReferenceType == NoteReferenceType.Order)));
                    Notes[index] = editPosNotesDialogModel.Note;
                }
            }
        }
    }

    public bool IsShippingAddressValid()
    {
        // Which address line is required depends on HideCustomerNameOnShipToAddress: Address1 when
        // it is true, Address2 when it is false. City, Country, State and Zip are required in
        // every case.
        if (OrderShippingAddress != null && (HideCustomerNameOnShipToAddress ? (!string.IsNullOrEmpty(OrderShippingAddress!.Address1)) : (!string.IsNullOrEmpty(OrderShippingAddress!.Address2))) && !string.IsNullOrEmpty(OrderShippingAddress!.City) && !string.IsNullOrEmpty(OrderShippingAddress!.Country) && !string.IsNullOrEmpty(OrderShippingAddress!.State) && !string.IsNullOrEmpty(OrderShippingAddress!.Zip))
        {
            // A zone is checked only when ShippingZoneRequired is set; otherwise a complete
            // address is enough.
            if (ShippingZoneRequired)
            {
                return OrderShippingAddress!.ZoneId.HasValue;
            }
            return true;
        }
        return false;
    }

    public void LoadCustomerPoRequirement()
    {
        // The cached requirement is cleared and validation is suppressed while the dependent
        // properties are revalidated.
        _customerRequiresCustomerPo = null;
        _isCustomerPoRequirementValidationSuppressed = true;
        try
        {
            RaiseCustomerPoRequirementChanged();
            Validate(() => CustomerPO);
            ValidateInfoPanel();
        }
        finally
        {
            // The finally block resets the suppression flag even if validation throws, and only
            // then raises the change that bindings read.
            _isCustomerPoRequirementValidationSuppressed = false;
            RaisePropertyChanged(() => CustomerPoRequiredByCustomerValidationEnabled, false);
        }
    }

    private bool ShowUomColumn()
    {
        return HasUom;
    }

    private bool ShowCreatePoRequestColumn()
    {
        // The column shows only when the user has the CreatePoRequest role, a customer is selected
        // and the order is not anonymous.
        if (_securityManager.CurrentUser.Roles.Contains(UserRoles.CreatePoRequest))
        {
            CustomerShortDto selectedCustomer = SelectedCustomer;
            if (selectedCustomer != null)
            {
                return !IsAnonymous;
            }
            return false;
        }
        return false;
    }

    public void TrySetDeliveryLocation(PointOfSaleItemViewModel orderItem = null)
    {
        WarehouseDto warehouse = Warehouse;
        // Without a current warehouse that has a default delivery warehouse, items are left
        // untouched.
        if (warehouse == null || warehouse.DefaultDeliveryWarehouse == null)
        {
            return;
        }
        List<PointOfSaleItemViewModel> list = new List<PointOfSaleItemViewModel>();
        // A given item is updated alone; with no argument, every item whose action type is
        // Shipment is updated.
        if (orderItem != null)
        {
            list.Add(orderItem);
        }
        else
        {
            list = OrderItems.Where((PointOfSaleItemViewModel x) => x.ActionType == PointOfSaleProcessingActionType.Shipment).ToList();
        }
        foreach (PointOfSaleItemViewModel item in list)
        {
            item.SelectedWarehouse = Warehouse?.DefaultDeliveryWarehouse;
        }
        // CheckOtherStores is set only when at least one item received the delivery warehouse.
        if (list.Count > 0)
        {
            CheckOtherStores = true;
        }
    }

    private async Task CustomerSelected(long? customerId)
    {
        if (customerId.HasValue)
        {
            CustomerShortDto selectedCustomer = await _customerService.LoadById(customerId.Value);
            // The change is started and not awaited, so this method can return before the customer
            // switch finishes. A null customerId does nothing.
            ChangeSelectedCustomer(selectedCustomer, selectedCustomer?.IsAnonymous ?? false).Forget();
        }
    }

    private async Task SelectedCashRegisterChanged(CashRegisterDto dto)
    {
        // The register's own warehouse is preferred; the user's default warehouse is loaded only
        // when the register has none.
        if (dto?.Warehouse != null)
        {
            Warehouse = dto.Warehouse;
        }
        else
        {
            Warehouse = await _warehouseService.GetDefaultByUser();
        }
        // The register ids are overwritten only when the order has neither id yet or is still New,
        // so an existing order keeps the register it was created on.
        if (!(Model.CashRegisterActivityLogId.HasValue || Model.CashRegisterId.HasValue) || Model.Status == SaleOrderStatus.New)
        {
            Model.CashRegisterActivityLogId = dto?.CurrentCashRegisterActivityLogId;
            Model.CashRegisterId = dto?.Id;
        }
    }

    public async Task ChangeSelectedCustomer(CustomerShortDto value, bool generateNumber = true, bool doNotSetInternal = false)
    {
        // On the first call _savedCustomer is seeded with the incoming value, so that call never
        // looks like a switch from another customer.
        if (_savedCustomer == null)
        {
            _savedCustomer = value;
        }
        // These two values are read before SetProperty changes the selection, so they describe the
        // previous customer and payment state.
        bool isAnonymous = _selectedCustomer?.IsAnonymous ?? false;
        bool hasSavedPayments = PaymentPanel?.PaymentViewModel.HasSavedPayments ?? false;
        bool updatePrices = false;
        // The rest runs only when SetProperty reports that the selected customer actually changed.
        if (SetProperty(() => SelectedCustomer, ref _selectedCustomer, value))
        {
            if (PaymentPanel != null)
            {
                PaymentPanel.IsWalkIn = SelectedCustomer?.IsAnonymous ?? false;
            }
            await SetCustomerType();
            // The reprice dialog appears only when a real customer replaces a different saved one
            // and the order has a non-empty item. It also needs the order to be unprocessed or the
            // previous customer to be non-anonymous.
            if (value != null && _savedCustomer != null && _savedCustomer.Id != SelectedCustomer?.Id && base.OrderItems.Any((PointOfSaleItemViewModel x) => !x.IsEmptyItem) && (IsNotProcessed || !_savedCustomer.IsAnonymous))
            {
                await Task.Delay(50);
                bool? repriceAnswer = await ShowChangeCustomerWithRateDialog(_savedCustomer.Name, SelectedCustomer?.Name);
                // A null answer means the dialog was cancelled. The previous customer is written
                // straight into the field and Model, bypassing SetProperty, and then the change is
                // raised and revalidated.
                if (!repriceAnswer.HasValue)
                {
                    Model.Customer = _savedCustomer;
                    _selectedCustomer = _savedCustomer;
                    RaisePropertyChanged(() => SelectedCustomer, false);
                    Validate(() => SelectedCustomer);
                    return;
                }
                // Payments are handled only when the previous customer was not anonymous. With
                // saved payments, the user is asked and a No answer removes them; without saved
                // payments, they are removed without asking.
                if (!isAnonymous)
                {
                    if (hasSavedPayments)
                    {
                        if (_messageDialog.Show(OMS.Resources.Dictionary.PosChangeCustomerMessage, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.No)
                        {
                            PaymentPanel?.PaymentViewModel.RemovePayments();
                        }
                    }
                    else
                    {
                        PaymentPanel?.PaymentViewModel.RemovePayments();
                    }
                }
                // True sets updatePrices, so prices are recalculated through
                // OnCustomerShortChanged further down. False keeps the current prices.
                updatePrices = repriceAnswer == true;
                _savedCustomer = SelectedCustomer;
            }
            else if (value != null && _savedCustomer != null && _savedCustomer.Id != SelectedCustomer?.Id && Id.HasValue && PaymentPanel?.PaymentViewModel.HasSavedPayments == true)
            {
                if (!isAnonymous)
                {
                    if (hasSavedPayments)
                    {
                        if (_messageDialog.Show(OMS.Resources.Dictionary.PosChangeCustomerMessage, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.No)
                        {
                            PaymentPanel?.PaymentViewModel.RemovePayments();
                        }
                    }
                    else
                    {
                        PaymentPanel?.PaymentViewModel.RemovePayments();
                    }
                }
                SelectedCustomer = _savedCustomer;
            }
            // An anonymous customer turns the order into a walk-in. The field is set directly, and
            // then the change is raised.
            if (SelectedCustomer?.IsAnonymous ?? false)
            {
                _isWalkIn = true;
                RaisePropertyChanged(() => IsWalkIn, false);
                SetWalkInInternal(isWalkIn: true);
            }
            if (updatePrices)
            {
                await OnCustomerShortChanged(SelectedCustomer);
            }
            // Passing doNotSetInternal skips SetCustomer, so the order number and other
            // customer-driven setup are not applied.
            if (!doNotSetInternal)
            {
                await SetCustomer(value, generateNumber);
            }
            if (!string.IsNullOrEmpty(SelectedCustomer?.AdditionalInfo?.DefaultShippingAddress?.FormattedAddress))
            {
                // The postal code comes from parsing the default shipping address text. A lookup
                // that finds no zone sets ZoneId to null.
                string postalCode = (await _geoCodeManager.ParseAddress(SelectedCustomer.AdditionalInfo.DefaultShippingAddress.FormattedAddress)).PostalCode;
                if (!string.IsNullOrEmpty(postalCode))
                {
                    OMS.Models.Shared.Base.NameDto nameDto = await _zoneService.GetByZip(postalCode);
                    Model.OrderShippingAddress.ZoneId = nameDto?.Id;
                }
            }
            // The saved customer is updated so that the next change is compared against this one.
            _savedCustomer = SelectedCustomer;
            RaisePropertyChanged(() => HasLimitInfo, false);
            RaisePropertyChanged(() => OpenSpecialOrdersCount, false);
            base.ColumnSelector?.Refresh();
        }
    }

    private void SetDiscountOnOrder(List<PointOfSaleItemViewModel> itemsWithoutDiscount, DiscountPriceResult outputResult)
    {
        // Every item first gets its share from the same discount result.
        itemsWithoutDiscount.ForEach(delegate (PointOfSaleItemViewModel x)
        {
            x.SetDiscount(outputResult);
        });
        decimal? orderDiscount = outputResult.DiscountAmount;
        decimal? num2 = itemsWithoutDiscount.Sum((PointOfSaleItemViewModel x) => x.DiscountAmount);
        // If the item discounts do not add up to the order discount, the difference goes to the
        // last item. For example, a 10.00 discount split as 3.33 on three items sums to 9.99, so
        // the last item becomes 3.34.
        if (!(orderDiscount.GetValueOrDefault() == num2.GetValueOrDefault() & orderDiscount.HasValue == num2.HasValue))
        {
            decimal? num3 = outputResult.DiscountAmount;
            decimal? num4 = itemsWithoutDiscount.Sum((PointOfSaleItemViewModel x) => x.DiscountAmount);
            decimal? remainder = ((!num3.HasValue || !num4.HasValue) ? ((decimal?)null) : new decimal?(num3.GetValueOrDefault() - num4.GetValueOrDefault()));
            PointOfSaleItemViewModel pointOfSaleItemViewModel = itemsWithoutDiscount.Last();
            num2 = pointOfSaleItemViewModel.DiscountAmount;
            num3 = remainder;
            // If either the remainder or the item's discount is null, the last item's discount
            // becomes null and its rate is not recomputed.
            pointOfSaleItemViewModel.DiscountAmount = ((num2.HasValue && num3.HasValue) ? new decimal?(num2.GetValueOrDefault() + num3.GetValueOrDefault()) : ((decimal?)null));
            num3 = pointOfSaleItemViewModel.DiscountAmount;
            if (num3.HasValue)
            {
                num3 = pointOfSaleItemViewModel.Amount;
                if (num3.HasValue)
                {
                    num3 = pointOfSaleItemViewModel.DiscountAmount;
                    decimal valueOrDefault = num3.GetValueOrDefault();
                    num3 = pointOfSaleItemViewModel.Amount;
                    // The rate is derived from the adjusted amount and then the item total is
                    // recalculated. For example, 3.34 on an amount of 50 gives a rate of 6.68.
                    pointOfSaleItemViewModel.DiscountRate = (valueOrDefault / num3.GetValueOrDefault() * 100m).RoundRate(MidpointRounding.AwayFromZero);
                    pointOfSaleItemViewModel.CalculateAmount();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Copies an order address into a customer address for the given customer. Address1 maps to
    /// Address and Notes to Note, and the zone and truck type are wrapped in NameDto objects that
    /// carry only an Id.
    /// </summary>
    private OMS.Models.Shared.Customer.CustomerAddressDto Map(OrderAddressDto model, long customerId)
    {
        return new OMS.Models.Shared.Customer.CustomerAddressDto
        {
            Address = model.Address1,
            Address2 = model.Address2,
            Address3 = model.Address3,
            Country = model.Country,
            State = model.State,
            City = model.City,
            Zip = model.Zip,
            Type = model.AddressType,
            Phone = model.Phone,
            Phone2 = model.Phone2,
            Name = model.Name,
            Note = model.Notes,
            CustomerId = customerId,
            Zone = new OMS.Models.Shared.Base.NameDto
            {
                Id = model.ZoneId
            },
            TruckType = new OMS.Models.Shared.Base.NameDto
            {
                Id = model.TruckTypeId
            }
        };
    }
}
