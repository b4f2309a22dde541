/*
 * Freight and shipping actions for the ship order editor: editing LTL pallet data, generating or
 * bulk-assigning pallets, paged lookups for SCAC numbers, LTL payment terms, drivers and zones,
 * printing SO/PO address or carton labels, and checking the shipping address and carrier. Dialogs
 * take their input from the shared ViewParams dictionary, so each caller fills its entries before
 * opening the dialog. Dialog results are then written back onto Model, PackingItems and the bound
 * properties. Most actions end by saving, refreshing or reloading the order so the screen shows
 * what was stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using DevExpress.Xpf.Docking;
using OMS.Managers;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Filter.Item;
using OMS.Models.Shared.Inventory;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.Reports.Inventory;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.ShipOrder.Save;
using OMS.Utils;
using OMS.View.Core.Extensions;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Settings;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.Client.Data;
using OMS.Controls;
using OMS.Domain;
using OMS.Domain.Base;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ShipOrders;
using OMS.Resources;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.Utils.Extensions;
using OMS.Server.ApiResponse.Shared;
using OMS.Quoting;
using OMS.Remote;
using Flurl;
using Flurl.Http;
using OMS.Models.Shared.Extensions;
using OMS.Quoting.Models;
using OMS.Shared.Common.Managers.OutboundHandlingUnit;
using OMS.View.Interfaces;
using OMS.View.Core.Controls.Dialog;
using System.Collections.ObjectModel;
using OMS.CashRegister;
using OMS.Core;
using OMS.Core.Settings;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Settings.FormBuilder;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.Shared.Common.Attributes;
using OMS.Reports;
using OMS.Reports.DataSources;
using OMS.View;
using OMS.View.Core;
using OMS.View.Core.Helpers;
using OMS.View.Core.Managers;
using OMS.ViewModels.Customer;
using System.Text.RegularExpressions;
using System.Windows;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Utils.Settings;
using OMS.View.Core.Models;
using OMS.Domain.Models.ShipOrders;

namespace OMS.ViewModels.ShipOrders.Edit
{
    public partial class ShipOrderViewModel : EditWithCustomDataViewModel<ShipOrderModel>, IOrderViewModel
    {
        private bool ShowCasePerPalletColumn()
        {
            // The column is shown only when cases are enabled and the item form-builder settings
            // include the Grid display option. A null anywhere in the settings chain makes the `==
            // true` test false, which hides the column.
            return EnableCasesForShipOrder && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CasePerPallet?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Grid) == true;
        }
        private bool ShowNumOfPalletsColumn()
        {
            // Uses the same rule as the case-per-pallet column: cases must be enabled and the
            // NumOfPallets setting must include the Grid display option.
            return EnableCasesForShipOrder && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfPallets?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.Grid) == true;
        }
        private bool ShowConsignmentColumn()
        {
            // The column needs UseConsignment, and both the Consignment and Brand ship-order
            // fields must be displayed on the UI. Missing settings hide it.
            return UseConsignment && _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.Consignment?.DisplayOnUi == true && _formBuilderSettingsManager.FormBuilderSettingsViewModel.ShipOrder?.Brand?.DisplayOnUi == true;
        }
        private async Task<bool> UpdateLtlInfoInternal(bool skipTrackingNumberValidation)
        {
            // Rounds the calculated pallet total up to whole pallets, so 2.3 becomes 3. This
            // figure is used only when LtlNumOfPallets has no value of its own.
            decimal? palletsQty = TotalPalletsCalculated.HasValue ? Math.Ceiling(TotalPalletsCalculated.Value) : null;

            // Pallet ids come only from items with a positive Qty, skip entries with no Id, and
            // are deduplicated, so a pallet shared by two items is listed once.
            ViewParams[nameof(ShowLtlCreateDialogParameters.InputParameter)] = new ShipOrderLtlPalletsInfoModel
            {
                ShipOrder = new NameDto
                {
                    Id = Model.Id,
                    BusinessObjectType = BusinessObjectType.ShipOrder,
                    Name = Model.ShipOrderNumber
                },
                Carrier = Carrier,
                TrackingNumber = TrackingNumber,
                PickupNumber = PickupNumber,
                TrailerNumber = this.Model.TrailerNumber,
                SealNumber = this.Model.SealNumber,
                SpecialInstructions = this.Model.LtlSpecialInstructions,
                LtlNumOfPallets = LtlNumOfPallets ?? palletsQty,
                ScacCode = ScacCode,
                TotalWeight = TotalWeight,
                CasesTotal = CasesTotal,
                PackingItems = PackingItems,
                VendorCarrierId = Model.VendorCarrierId,
                ShipOrderItemPalletIds =
                    ShipOrderItems.Where(x => x.Qty > 0).SelectMany(x => x.Pallets).NotEmpty(x => x.Id)
                        .Distinct().ToList()
            };
            // The dialog reads both ViewParams entries when it opens, so they must be set before
            // ShowDialog.
            ViewParams[nameof(ShowLtlCreateDialogParameters.SkipTrackingNumberValidation)] = skipTrackingNumberValidation;
            // Returns the saved pallets model, or null when the dialog is dismissed.
            var dialogResult = await new DialogControl<SaveShipOrderLtlPalletsModel>(typeof(OMS.UserControls.Ship.Dialogs.CreateLtlPalletsDialogControl)).ShowDialog();
            
            if (dialogResult == null)
            {
                // A dismissed dialog leaves every field unchanged, and false tells UpdateLtlInfo
                // to skip saving.
                return false;
            }

            TrackingNumber = dialogResult.TrackingNumber;
            PickupNumber = dialogResult.PickupNumber;
            ScacCode = dialogResult.ScacCode;
            // The pallet count becomes the number of pallets the dialog returned, replacing any
            // earlier manual or calculated count.
            LtlNumOfPallets = dialogResult.Pallets.Count;
            Model.VendorCarrierId = dialogResult.CarrierVendorId;

            Model.TrailerNumber = dialogResult.TrailerNumber;
            Model.SealNumber = dialogResult.SealNumber;
            Model.LtlSpecialInstructions = dialogResult.SpecialInstructions;

            //Remove not used pallets. When we remove a pallet number on the wizard, some of packing items should be deleted
            var existPallets = PackingItems.Where(x => x.LtlPackage).ToList();
            // Only packing items flagged LtlPackage are compared. Those whose Id is missing from
            // the dialog's pallets are removed, and non-LTL packing items stay. The ToList
            // snapshot lets items be removed while looping.
            foreach (var package in existPallets.Where(x => dialogResult.Pallets.All(y => x.Id != y.Id)).ToList())
            {
                PackingItems.Remove(package);
            }

            //Add new pallets
            var newPallets = dialogResult.Pallets.Where(x => existPallets.All(y => x.Id != y.Id)).ToList();
            // Dialog pallets whose Id matches none of the earlier LTL packages are added as new
            // packing items.
            PackingItems.AddRange(newPallets);


            //Update data on pallets dimensions
            foreach (var pallet in dialogResult.Pallets)
            {
                // Each returned pallet is matched by Id, and its dimensions and weight are copied
                // onto the packing item. Existing packages therefore keep their object but take
                // the dialog's values.
                var existingPallet = PackingItems.FirstOrDefault(x => x.Id == pallet.Id);

                if (existingPallet != null)
                {
                    existingPallet.Length = pallet.Length;
                    existingPallet.Width = pallet.Width;
                    existingPallet.Height = pallet.Height;
                    existingPallet.Weight = pallet.Weight;
                }
            }

            // The cases total is set only when the dialog's value differs from the calculated
            // total. For example, with 40 calculated, a dialog value of 40 changes nothing, while
            // 42 sets CasesTotal to 42.
            if (dialogResult.CasesTotal.HasValue && dialogResult.CasesTotal != TotalCasesCalculated)
            {
                CasesTotal = dialogResult.CasesTotal;
            }

            if (dialogResult.TotalWeight.HasValue && dialogResult.TotalWeight != TotalWeight)
            {
                // A changed weight is stored as an override rather than written to TotalWeight.
                TotalWeightOverriden = dialogResult.TotalWeight;
            }

            // Runs after all packing item and total changes, so the packing info is built from the
            // final values.
            InitPackingInfo();
            return true;
        }

        private async Task UpdateLtlInfo()
        {
            try
            {
                // The finally block turns the busy indicator off even when the dialog, save or
                // refresh throws.
                Wait(true);

                var companySettings = await _companySettingsProvider.Get();

                // Tracking number validation is skipped unless the company setting
                // ShipOrderCannotShipWithoutTrackingNumber is on.
                if (await UpdateLtlInfoInternal(!companySettings.ShipOrderCannotShipWithoutTrackingNumber))
                {
                    // In view mode only the LTL pallet data is sent, through its own service call,
                    // followed by a refresh. In edit mode the whole order is saved and reloaded.
                    if (IsView)
                    {
                        var model = new SaveShipOrderLtlPalletsModel()
                        {
                            Id = Model.Id,
                            TrackingNumber = Model.TrackingNumber,
                            ScacCode = Model.ScacCode,
                            PickupNumber = Model.PickupNumber,
                            CarrierVendorId = Model.VendorCarrierId,
                            Pallets = PackingItems,
                            TrailerNumber = Model.TrailerNumber,
                            SealNumber = Model.SealNumber,
                            SpecialInstructions = this.Model.LtlSpecialInstructions,
                        };
                        await _shipOrderService.SaveLtlPallets(model);
                        await RefreshInternal();
                    }
                    else
                    {
                        await SaveAndReload();
                    }
                }
            }
            finally
            {
                Wait(false);
            }
        }
        private async Task<bool> SearchSCACNumbersByName(SearchFilterModel filter)
        {
            // All search callbacks here page the same way. Skip 0 starts a new search and replaces
            // the collection, later pages are appended, and the result says whether the page held
            // any items.
            var searchResult = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter
            {
                DictionaryType = DynamicDictionaryType.ScacNumber,
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                SCACNumbers = new ObservableRangeCollection<DynamicDictionaryItemDto>(searchResult);
            }
            else
            {
                SCACNumbers.AddRange(searchResult);
            }

            return searchResult.Any();
        }

        private async Task<bool> SearchLtlPaymentTermsByName(SearchFilterModel filter)
        {
            // Same paging as the SCAC search, over the LTL payment term dictionary.
            var searchResult = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter
            {
                DictionaryType = DynamicDictionaryType.LtlPaymentTerm,
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                LtlPaymentTerms = new ObservableRangeCollection<DynamicDictionaryItemDto>(searchResult);
            }
            else
            {
                LtlPaymentTerms.AddRange(searchResult);
            }

            return searchResult.Any();
        }

        private async Task<bool> SearchDriversByName(SearchFilterModel filter)
        {
            // Same paging pattern, using the driver service.
            var searchResult = await _driverService.Search(new DriverFilter
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                Drivers = new ObservableRangeCollection<DriverListDto>(searchResult);
            }
            else
            {
                Drivers.AddRange(searchResult);
            }

            return searchResult.Any();
        }

        private bool CanShowSendToPick(BaseChildControl window)
        {
            // Send-to-pick is offered only for a saved order (Id set) that allows label creation.
            return Model.CanCreateLabel && Model.Id != null;
        }

        private async void ShowSendToPick(BaseChildControl window)
        {
            // The order goes through the pick preferences dialog the schedule screens use; the
            // pick orders created there are printed as chosen. The window is closed only after a
            // confirmed dialog and its printing complete.
            var shipOrderIds = new List<long> { Model.Id.Value };
            // The dialog reads the order ids from ViewParams. A null dialog, or an output of any
            // other type, returns without printing or closing.
            ViewParams["InputParameter"] = shipOrderIds;
            if (_navigationExplorer.ShowSendToPickDialog()?.OutputResult is not SendToPickDialogResultModel result)
            {
                return;
            }

            await _shipOrderPrintManager.PrintByDialogResult(result, shipOrderIds);
            Close(window);
        }

        /// <summary>
        /// Closes the editor's window without a result.
        /// </summary>
        private void Close(BaseChildControl window)
        {
            NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = true });
        }

        /// <summary>
        /// The pallets picked on the order (the pallet generated from the editor is added to them).
        /// </summary>
        public List<PalletListDto> SelectedPallets
        {
            get => _selectedPallets;
            set { _selectedPallets = value; OnPropertyChanged(nameof(SelectedPallets)); }
        }

        private List<PalletListDto> _selectedPallets;

        /// <summary>
        /// The carrier the order ships with.
        /// </summary>
        public CarrierDto Carrier
        {
            get => Model.Carrier;
            set { Model.Carrier = value; OnPropertyChanged(nameof(Carrier)); }
        }

        /// <summary>
        /// True for a cross-dock outbound order, whose labels can go to the process-on department.
        /// </summary>
        public bool CrossDockOut => Model?.ShipOrderType == ShipOrderType.CrossDockOut;

        public void LoadPallets()
        {
            // A null Model.Pallets gives an empty collection. The collection is replaced, not
            // updated in place.
            Pallets = new ObservableCollection<PalletListDto>(Model.Pallets ?? new List<PalletListDto>());
        }

        private async Task GeneratePalletAsync()
        {
            // The pallet dialog gets the warehouse and this order as input. Id is cleared so an id
            // left in ViewParams does not carry over.
            ViewParams[nameof(GeneratePalletInternalWindowInputParameter.Warehouse)] = Warehouse;
            ViewParams["Id"] = null;
            ViewParams[nameof(GeneratePalletInternalWindowInputParameter.InputParameter)] = true;
            ViewParams[nameof(GeneratePalletInternalWindowInputParameter.ShipOrderNumbers)] = new List<NameDto>
            {
                new NameDto(Model.Id, Model.ShipOrderNumber)
            };
            ViewParams[nameof(GeneratePalletInternalWindowInputParameter.IsOutboundHandlingUnitContext)] = true;

            DialogResult pallet;
            try
            {
                pallet = _navigationExplorer.ShowGeneratePalletDialog();
            }
            finally
            {
                // The outbound handling unit flag is reset in finally, even if the dialog throws,
                // so later dialogs using the shared ViewParams do not inherit it.
                ViewParams[nameof(GeneratePalletInternalWindowInputParameter.IsOutboundHandlingUnitContext)] = false;
            }
            // Only a PalletDto output is handled; any other result does nothing.
            var outPut = pallet.OutputResult;
            if (outPut is PalletDto dto)
            {
                // Pallets are reloaded from Model.Pallets before the lookup. The new pallet is
                // found only if the model's list already contains it; if not, the lookup returns
                // null and nothing is added to SelectedPallets.
                LoadPallets();
                var p = Pallets.FirstOrDefault(x => x.Id == dto.Id);
                if (SelectedPallets == null)
                {
                    // The list is created through the setter so the change is announced. Later Add
                    // calls change this list in place.
                    SelectedPallets = new List<PalletListDto>();
                }
                if (p != null)
                {
                    SelectedPallets.Add(p);
                }
            }
        }
        private async Task BulkAssignPalletAsync()
        {
            var shipOrder = new NameDto()
            {
                Id = Model.Id,
                Name = Model.ShipOrderNumber
            };
            ViewParams[nameof(BulkAssignPalletInternalWindowInputParameter.Ids)] = new List< NameDto>() { shipOrder };
            // Warehouse.Id and Customer.Id must both be set here, because reading Value on a null
            // nullable throws.
            ViewParams[nameof(BulkAssignPalletInternalWindowInputParameter.Warehouse)] = Warehouse.Id.Value;
            ViewParams[nameof(BulkAssignPalletInternalWindowInputParameter.IsShipped)] = (Model.ShipOrderStatus == ShipOrderStatus.Shipped);
            ViewParams[nameof(BulkAssignPalletInternalWindowInputParameter.CustomerId)] = Model.Customer.Id.Value;
            var companySettings = await _companySettingsProvider.Get();
            // The dialog title comes from the terms for the company's outbound handling unit type.
            // Data is refreshed after the dialog closes, whatever its outcome.
            _navigationExplorer.ShowBulkAssignPalletDialog(OutboundHandlingUnitTerms.For(companySettings.OutboundHandlingUnitType).BulkAssignTitle);
            await RefreshData();
        }

        private async Task<bool> SearchZones(SearchFilterModel filter)
        {
            var searchResult = await _zoneService.SearchByName(new ZoneFilter(filter.GetNameFilter()));
            if (filter.Skip == 0)
            {
                Zones = new ObservableRangeCollection<NameDto>(searchResult);
            }
            else
            {
                Zones.AddRange(searchResult);
            }
            return searchResult.Any();
        }

        private void AddZone(string name)
        {
            // The new zone dialog is prefilled with the text the user searched for.
            ViewParams["Id"] = null;
            ViewParams[nameof(ZoneEditWindowInputParameter.AddNewSearch)] = name;
            var result = _navigationExplorer.ShowZoneEditDialog();

            // ShippingZone changes only when the dialog returns true with an active zone. A null
            // or false result, or an inactive zone, keeps the current zone.
            if (result.Result.HasValue)
            {
                if (result.Result.Value)
                {
                    var zone = result.GetOutputResult<ZoneDto>();
                    if (zone.Inactive)
                        return;

                    ShippingZone = new NameDto
                    {
                        Id = zone.Id,
                        Name = zone.Name
                    };
                }
            }
        }

        private async void PrintSoPoAddressLabel(BaseChildControl window)
        {
            // The default is one label with no count entered. When the printer settings ask for a
            // count, the user confirms and then edits a value prefilled with the configured
            // SoPoAddressLabelCount.
            var labelsCount = 1;
            var countSpecified = false;
            var printerSettings = _printerSettingManager.Settings;
            if (printerSettings.AskForSoPoAddressLabelCountOnPrint)
            {
                var answer = _messageDialog.Show(OMS.Resources.Dictionary.Dialogs_Label_MessageBox_EnterLabelCount, OMS.Resources.Dictionary.Dialogs_Label_MessageBox_LabelCount, MessageBoxButton.OKCancel);
                if (answer == MessageBoxResult.Cancel)
                    return;

                countSpecified = true;
                var countInput = new EditListItemViewModel<string>
                {
                    Name = OMS.Resources.Dictionary.Dialogs_Label_MessageBox_EnterLabelCount.Trim(':'),
                    Value = printerSettings.SoPoAddressLabelCount.ToString()
                };

                if (_messageDialog.ShowEditList(new EditListRequestModel { Items = new List<EditListItemViewModel> { countInput } }) != true)
                    return;

                // An answer that is not a positive whole number prints nothing.
                var answerText = countInput.Value?.Trim();
                // The pattern needs digits with at least one non-zero digit. So "007" is accepted
                // and parsed as 7, while "0", "" and "-3" are rejected.
                if (answerText == null || !Regex.IsMatch(answerText, "^[0-9]*[1-9][0-9]*$"))
                    return;

                int.TryParse(answerText, out labelsCount);
            }

            // For cross-dock outbound orders, Yes sends the labels to the ProcessOn department and
            // No keeps Ship.
            SoPrintTarget target = SoPrintTarget.Ship;
            if (CrossDockOut)
            {
                var chooseTarget = _messageDialog.Show(OMS.Resources.Dictionary.Message_PrintSoldToPoLabelForProcessOn, OMS.Resources.Dictionary.Dialogs_Label_ChooseDepartment, MessageBoxButton.YesNo);
                if (chooseTarget == MessageBoxResult.Yes)
                {
                    target = SoPrintTarget.ProcessOn;
                }
            }

            // Orders with more than one PO print one carton label per distinct sold-to. This
            // happens only when no count was entered; after an entered count, even a multi-PO
            // order prints address labels.
            if (Model.HasMoreThanOnePo && !countSpecified)
            {
                await PrintCartonLabelsForOrderUnitsAsync(window, labelsCount);
                return;
            }

            await PrintSoPoAddressLabelInternal(window, labelsCount, target);
        }

        /// <summary>
        /// Prints the order's SO/PO address labels, labelsCount copies, for the department chosen.
        /// </summary>
        private async Task PrintSoPoAddressLabelInternal(BaseChildControl window, int labelsCount, SoPrintTarget target)
        {
            if (Model.Id == null)
            {
                return;
            }

            // The department is passed as the enum's description text, and the order is passed as
            // a one-element id list.
            await _shipOrderLabelPrintHelper.PrintSoPoAddressLabels(window, new List<long> { Model.Id.Value }, null, labelsCount, target.GetEnumDescription());
        }

        private async Task PrintCartonLabelsForOrderUnitsAsync(BaseChildControl window, int labelsCount)
        {
            var labels = new List<CartonLabelOutbound>();
            // Needs a saved order, because Model.Id.Value is read.
            var units = await _shipOrderService.GetOrderUnitsForShipOrder(Model.Id.Value);
            // Units without a sold-to are skipped. The first unit for each sold-to (by IsSame)
            // makes the label, so units A(X), B(X) and C(Y) give two labels, from A and C.
            foreach (var u in units.Where(x => x.SoldTo != null))
            {
                if (!labels.Any(x => x.IsSame(u.SoldTo)))
                {
                    var cartonLabel = new CartonLabelOutbound()
                    {
                        Id = Model.Id.Value,
                        SoldToId = u.SoldTo.Id,
                        CustomerName = u.SoldTo.Name,
                        SplitOrderNumber = $"{u.ShipOrderNumber}{ShipOrderUnit.SplitDelimiter}{u.OrderNumber}",
                        CustomerPurchaseOrder = u.CustomerPurchaseOrderNumber,
                        Barcode125 = u.GetBarcode125(),
                        ApiProperties = new List<ApiProperty>()
                    };
                    labels.Add(cartonLabel);
                }
            }

            var result = new List<bool>();
            foreach (var l in labels)
            {
                // Labels print one at a time, each awaited before the next, with labelsCount
                // copies of each.
                result.Add(await _shipOrderLabelPrintHelper.PrintSoldToPoLabel(window, l, labelsCount));
            }
        }

        private async Task TrySetZone()
        {
            // With no shipping address or zip there is nothing to look up, and the setting keeps a
            // manually kept zone even when a zip exists.
            if (OrderShippingAddress == null || string.IsNullOrEmpty(OrderShippingAddress.Zip))
                return;

            if (DontChangeShippingZoneAfterShippingAddressChangingOnSoSho)
                return;

            // The zip lookup result replaces the current zone, including a zone chosen by hand.
            ShippingZone = await _zoneService.GetByZip(OrderShippingAddress.Zip);
        }

        private bool ValidateShippingAddress()
        {
            // Validation is handed to the address manager with the current rule and the flags for
            // hiding the customer name and requiring a contact card.
            return _addressManager.ValidateAddress(AddressValidationSettingsRule, OrderShippingAddress, HideCustomerNameOnShipToAddress, ContactCardRequiredOnAddressPopup);
        }

        private bool ValidateCarrier()
        {
            // Without a model the carrier is invalid. Orders with no linked closed quote requests
            // accept any carrier, even none; otherwise the carrier must exist and be of Quote
            // type.
            if (Model == null)
                return false;

            if (!Model.HasLinkedClosedQuoteRequests)
                return true;

            var carrier = Carrier;
            return carrier != null && carrier.Type == CarrierType.Quote;
        }

        private void LinkProject()
        {
            // The project list dialog gets this order as input. The refresh after it closes is
            // started but not awaited, so LinkProject returns before the refresh finishes.
            ViewParams[nameof(ProjectListWindowInputParameter.InputParameter)] = new List<NameDto> { new NameDto { Id = Model.Id, BusinessObjectType = BusinessObjectType.ShipOrder } };
            _navigationExplorer.ShowProjectListDialog();
            RefreshDataInternal().Forget();
        }
    }
}
