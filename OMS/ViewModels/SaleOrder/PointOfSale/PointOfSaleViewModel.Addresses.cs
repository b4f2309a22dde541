/*
 * Handles the point-of-sale order's billing and shipping addresses and its order note through
 * modal dialogs. ShowBillingShippingAddress copies the current order addresses into new edit
 * models and opens the address dialog. On a result it writes back the addresses, their formatted
 * text, the selected customer address, the zone and the ship date, and starts saving marked
 * addresses to the customer without waiting. CheckShippingAddressAndShowDialogIfNeed opens the
 * same dialog with shipping fields required when data is missing. ShowNotes passes the order-level
 * note to its dialog through ViewParams and then adds, replaces or removes it in Notes.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Address;
using OMS.Remote.Services;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Settings;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.PointOfSale.Models;


namespace OMS.ViewModels.SaleOrder.PointOfSale;

public partial class PointOfSaleViewModel : BaseOrderViewModel<SaleOrderModel, SaleOrderItemModel, PointOfSaleItemViewModel>,
    ICustomerPaymentBasedViewModel
{
    /// <summary>
    /// Used by SaveCustomerAddreses to store dialog addresses on the current customer.
    /// </summary>
    private readonly AddressService _addressService;

    #region Billing/Shipping Addresses
    /// <summary>
    /// When showRequiredShippingFields is true, the dialog also gets rules that make ship-to fields
    /// mandatory. ValidShipToAddress and command states are refreshed at the end whether or not the
    /// dialog returned a result.
    /// </summary>
    private async Task ShowBillingShippingAddress(bool showRequiredShippingFields)
    {
        var billingAddress = new OrderAddressEditModel
        {
            AddressType = AddressType.Billing,
            EntityType = BusinessObjectType.SaleOrder,
            FormattedAddress = BillingAddress
        };
        if (OrderBillingAddress != null)
        {
            // A new DTO is built from the order address, so OrderBillingAddress itself is only
            // replaced when the dialog returns a result.
            billingAddress.Address = new OrderAddressDto
            {
                Id = OrderBillingAddress.Id,
                AddressType = AddressType.Billing,
                EntityType = BusinessObjectType.SaleOrder,
                EntityId = OrderBillingAddress.EntityId,
                Name = OrderBillingAddress.Name,
                Address1 = OrderBillingAddress.Address1,
                Address2 = OrderBillingAddress.Address2,
                Address3 = OrderBillingAddress.Address3,
                State = OrderBillingAddress.State,
                City = OrderBillingAddress.City,
                Country = OrderBillingAddress.Country,
                Phone = OrderBillingAddress.Phone,
                Phone2 = OrderBillingAddress.Phone2,
                Notes = OrderBillingAddress.Notes,
                Zip = OrderBillingAddress.Zip,
                NeedAddToCustomer = OrderBillingAddress.NeedAddToCustomer,
                FormattedAddress = OrderBillingAddress.FormattedAddress
            };
        }

        var shippingAddress = new OrderAddressEditModel()
        {
            AddressType = AddressType.ShippingAddress,
            EntityType = BusinessObjectType.SaleOrder,
            FormattedAddress = ShippingAddress,
            CustomerId = CurrentCustomer?.Id,
            CustomerName = CurrentCustomer?.Name,
            SelectedAddress = SelectedShippingAddress
        };

        if (OrderShippingAddress != null)
        {
            // Zone and truck type fall back to the order model when the address has none; for
            // example, a null ZoneId with Model.ShippingZone.Id 5 sends 5 to the dialog.
            var shippingZoneId = OrderShippingAddress.ZoneId ?? Model.ShippingZone?.Id;
            var shippingZoneName = OrderShippingAddress.ZoneName ?? Model.ShippingZone?.Name;
            var truckTypeId = OrderShippingAddress.TruckTypeId ?? Model.TruckType?.Id;
            var truckTypeName = OrderShippingAddress.TruckTypeName ?? Model.TruckType?.Name;
            
            shippingAddress.Address = new OrderAddressDto
            {
                Id = OrderShippingAddress.Id,
                AddressType = AddressType.ShippingAddress,
                EntityType = BusinessObjectType.SaleOrder,
                EntityId = OrderShippingAddress.EntityId,
                Name = OrderShippingAddress.Name,
                Address1 = OrderShippingAddress.Address1,
                Address2 = OrderShippingAddress.Address2,
                Address3 = OrderShippingAddress.Address3,
                State = OrderShippingAddress.State,
                City = OrderShippingAddress.City,
                Country = OrderShippingAddress.Country,
                Phone = OrderShippingAddress.Phone,
                Phone2 = OrderShippingAddress.Phone2,
                Notes = OrderShippingAddress.Notes,
                Zip = OrderShippingAddress.Zip,
                NeedAddToCustomer = OrderShippingAddress.NeedAddToCustomer,
                FormattedAddress = OrderShippingAddress.FormattedAddress,
                ZoneId = shippingZoneId,
                ZoneName = shippingZoneName,
                TruckTypeId = truckTypeId,
                TruckTypeName = truckTypeName
            };
        }

        // ShipDate takes only the Date part of ShipmentDate and is null when there is no shipment
        // date.
        var input = new EditPosCustomerAddressesModel()
        {
            ShippingAddress = shippingAddress,
            BillingAddress = billingAddress,
            IsPickupOrder = IsPickup,
            IsOpenSaleOrder = IsOpenSaleOrder,
            ShipDate = ShipmentDate?.Date
        };
        if (showRequiredShippingFields)
        {
            input.ShippingAddressValidationSettingsRules = new AddressValidationSettingsRuleDto
            {
                RequiredShipToLine1 = true,
                RequiredShipToCity = true,
                RequiredShipToCountry = true,
                RequiredShipToState = true,
                RequiredShipToZip = true,
                RequiredShipToZone = ShippingZoneRequired,
            };
        }

        var popup = new DialogControl<object>(typeof(OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.Addresses.
            PosAddressDetailsDialog));
        var result = await popup.ShowDialog(input, title: Resources.Dictionary.t_shipInfo);

        // Any other result leaves the order's addresses, date and flags untouched.
        if (result is EditPosCustomerAddressesResult resultEx)
        {
            // The save is started without being awaited, so it can finish after the assignments
            // below. It writes CustomerAddressId onto the same result address objects that become
            // OrderBillingAddress and OrderShippingAddress.
            var needToAddCustomerAddress = resultEx.ShippingAddress?.NeedAddToCustomer ?? false;
            SaveCustomerAddreses(resultEx).Forget();
            OrderBillingAddress = resultEx.BillingAddress;
            BillingAddress = AddressHelper.FormatOrderAddressEx(resultEx.BillingAddress, false);
            // "\r\n" is replaced first so a Windows line break becomes one space rather than two;
            // bare "\r" and "\n" are then replaced too.
            OneRowBillingAddress = BillingAddress.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ");
            OrderShippingAddress = resultEx.ShippingAddress;
            // A null shipping address in the result gives null shipping text instead of a
            // formatted string.
            ShippingAddress = resultEx.ShippingAddress is null
                ? null
                : AddressHelper.FormatOrderAddressEx(resultEx.ShippingAddress, HideCustomerNameOnShipToAddress);
            Model.AddressModel = resultEx.SelectedShippingAddress;
            // The zone is copied to the model's shipping address only when set, so a null zone
            // keeps the earlier one.
            if (resultEx.ShippingAddress?.ZoneId is not null)
            {
                Model.OrderShippingAddress.ZoneId = resultEx.ShippingAddress.ZoneId;
            }

            // Names are synced only for addresses marked to add to the customer. An empty ship-to
            // name takes the selected customer address's name, while a non-empty one overwrites
            // that selected address's name.
            if (resultEx.ShippingAddress != null &&
                string.IsNullOrEmpty(resultEx.ShippingAddress.Name) &&
                needToAddCustomerAddress)
            {
                resultEx.ShippingAddress.Name = Model.AddressModel?.Name;
            }
            else if (resultEx.ShippingAddress != null &&
                     Model.AddressModel != null &&
                     !string.IsNullOrEmpty(resultEx.ShippingAddress.Name) &&
                     needToAddCustomerAddress)
            {
                Model.AddressModel.Name = resultEx.ShippingAddress.Name;
            }
            // Raised by hand because Model.AddressModel was replaced above.
            RaisePropertyChanged(() => SelectedShippingAddress);
            ShipmentDate = new OrderDateModel { Date = resultEx.ShipDate };

            // Set only after the dialog returned a result.
            _shippingAddressHasChanges = true;
        }

        RaisePropertyChanged(() => ValidShipToAddress);
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Opens the address dialog with the shipping fields required when the order's shipping
    /// address is not valid or it has no shipment date.
    /// </summary>
    private async Task CheckShippingAddressAndShowDialogIfNeed()
    {
        // The dialog is skipped only when the address is valid and a ship date exists; either one
        // missing opens it.
        if (IsShippingAddressValid() && ShipmentDate?.Date != null)
        {
            return;
        }

        await ShowBillingShippingAddress(true);
    }

    /// <summary>
    /// Adds to the customer the addresses the dialog marked for it; the saved customer address id
    /// is kept on the order address. Nothing is saved without a saved customer.
    /// </summary>
    private async Task SaveCustomerAddreses(EditPosCustomerAddressesResult result)
    {
        var customerId = CurrentCustomer?.Id;
        if (customerId == null)
        {
            return;
        }

        // Null addresses fail the pattern and are skipped. Shipping is saved before billing, and
        // each save is awaited before the next starts.
        foreach (var address in new[] { result.ShippingAddress, result.BillingAddress })
        {
            if (address is { NeedAddToCustomer: true })
            {
                address.CustomerAddressId = await _addressService.SaveCustomerAddress(address, customerId.Value);
            }
        }
    }
    #endregion

    #region Notes
    /// <summary>
    /// Only the first note whose reference type is Order is edited; other notes in Notes are left
    /// alone.
    /// </summary>
    private async Task ShowNotes()
    {
        var currentNote = Notes?.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.Order);
        var emptyNote = currentNote is null;
        // Without update rights the dialog receives just the order Id. With them, it receives an
        // input model holding the existing note or a new one.
        if (!IsAllowUpdate)
        {
            ViewParams["Id"] = Model.Id;
        }
        else
        {
            if (emptyNote)
            {
                // The company setting picks the defaults: when true the new note is internal and
                // not to all, and when false it is to all and not internal.
                var settings = await _companySettingsProvider.Get();
                currentNote = new OrderNoteModel
                {
                    EntityType = BusinessObjectType.SaleOrder,
                    NoteReferenceType = NoteReferenceType.Order,
                    ToAll = !settings.MakeNotesNotToAllByDefaultOnPos,
                    Internal = settings.MakeNotesNotToAllByDefaultOnPos
                };
            }

            ViewParams["InputModel"] = new EditPosNotesDialogModel
            {
                Note = currentNote
            };
        }

        var popup = new DialogControl<object>(typeof(OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.PosNotesDialog));
        // The input argument is null because the dialog's data was passed through ViewParams
        // above.
        var result = await popup.ShowDialog<object>(null, "Order Note", null, true, true);

        if (result is EditPosNotesDialogModel dialogResult)
        {
            var note = dialogResult.Note;
            // Empty text deletes an existing order note and resets NoteText to the default label;
            // with no existing note nothing changes.
            if (string.IsNullOrEmpty(note.Text))
            {
                if (!emptyNote)
                {
                    NoteText = Resources.Dictionary.m_OrderNote;
                    Notes.RemoveAt(Notes.IndexOf(Notes.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.Order)));
                }
            }
            else
            {
                NoteText = note.Text;
                if (emptyNote)
                {
                    Notes.Add(note);
                }
                else
                {
                    // The note is replaced at the same index, which keeps its position in Notes.
                    var index = Notes.IndexOf(Notes.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.Order));
                    Notes[index] = note;
                }
            }
        }
    }
    #endregion
}
