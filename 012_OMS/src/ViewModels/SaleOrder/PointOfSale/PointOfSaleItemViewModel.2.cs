using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Mvvm;
using NLog;
using OMS.Domain.Base;
using OMS.Domain.Models.PointOfSale;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.UnitOfMeasure;
using OMS.Models.Shared;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.Entities;
using OMS.Quoting.Models;
using OMS.Resources;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Discount;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.UnitOfMeasure.Models;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;
using OMS.ViewModels.UnitOfMeasure;

namespace OMS.ViewModels.SaleOrder.PointOfSale
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class PointOfSaleItemViewModel : BaseOrderItemViewModel<SaleOrderItemModel, PointOfSaleViewModel>, IDiscountableItemModel, ITaxableItemViewModel
    {
        /// <summary>
        /// Lets the user pick one of this item's past sales to the current customer and opens the
        /// chosen invoice. Nothing happens for an item without an Id or when the dialog returns
        /// anything other than a sales-history result.
        /// </summary>
        private async Task ShowItemSalesHistoryAsync()
        {
            if (ShortModel.Id.HasValue)
            {
                ViewParams["InputModel"] = new VendorPriceHistoryPanelInputParams
                {
                    ItemId = ShortModel?.Id, CustomerId = ParentViewModel?.CurrentCustomer?.Id,
                    UnitOfMeasureId = ShortModel?.UnitOfMeasureId
                };
                var result = await new DialogControl<object>(typeof(PosItemSalesHistoryDialog)).ShowDialog<object>(null, Resources.Dictionary.t_PriceInfo);
                var resultModel = result as PointOfSaleItemSalesHistoryDialogResultModel;

                if (resultModel != null)
                    ParentViewModel?.PosParentViewModel?.InvoiceQuickViewDetailedPanel.Show(resultModel.InvoiceId);
            }
        }


        /// <summary>
        /// Returns true when the add-item dialog is closed without a result, and false when it is
        /// confirmed. On a cancel, the unit of measure goes back to the item's default, but only if
        /// the rate and qty popup was not skipped.
        /// </summary>
        private async Task<bool> ShowAddItemDialogAsync(SellingItemModel? value, decimal? qty, bool skipRateAndQtyPopupPOS)
        {
            // Company settings supply the default markup used below for a zero profit rate, and
            // are also handed to the dialog.
            var compSetting = await Client.ExecuteAsync(client => client.GetCompanySettings());

            decimal parameterQty;

            // With no item there is no extra info, so the three sale prices passed to the dialog
            // fall back to 0.
            var salesItemsAdditionalInfo = value == null
                ? null
                : await Client.ExecuteAsync(client =>
                    client.GetSellingItemAdditionalInfo(new SingleModelRequest<SellingItemModel>() { Model = value }));

            if (qty == null)
            {
                // A MOQ of 0, a negative MOQ or no item at all gives a starting qty of 1.
                parameterQty = value?.MOQ > 0 ? (decimal)value.MOQ : 1;
            }
            else
            {
                // Any qty of 1 or less becomes 1. For example, 0.5 or 0 gives 1, and 3 stays 3.
                parameterQty = qty.Value > 1 ? (decimal)qty : 1;
            }

            // Both branches set the same unit of measure. Only an item with a default unit also
            // reloads its images.
            if (skipRateAndQtyPopupPOS is false)
            {
                if (((value?.DefaultUnitOfMeasureId.HasValue ?? false)))
                {

                    Context.SetCurrentUoM(value?.DefaultUnitOfMeasureId, parameterQty, true);

                    if (value?.DefaultUnitOfMeasureId != null)
                        await LoadImagesAsync(true);
                }
                else
                {
                    Context.SetCurrentUoM(value?.DefaultUnitOfMeasureId, parameterQty, true);
                }

                await Context.RefreshRates(true);
            }

            // On the skipped-popup path the rate is never refreshed above. When no rate is loaded,
            // the conversions below pass USD prices through unchanged.
            if (Context.CurrentRate is null)
            {
                await Context.RefreshRates(true);
            }
            //item Barcode
            string? snItemBarCode = ImagemsEntity.IsNSeriesNumber(value?.NSNumber) && !string.IsNullOrEmpty(value?.BarCode)
                ? value?.BarCode.Substring(2, value.BarCode.Length - 6) : null;

            // snItemBarCode is set only for an N-series number with a non-empty barcode. It drops
            // the first two and last four characters, so a 16-character barcode gives 10
            // characters starting at index 2. The barcode must be at least 6 characters long, or
            // Substring throws.
            await Context.SetItem(value, true, true, false, snItemBarCode);

            Visibility visibilityRatePanel = Visibility.Collapsed;

            // The rate panel is shown only when the popup is not skipped and the item is not a
            // deal.
            if (skipRateAndQtyPopupPOS is false)
            {
                if (value is null || value.ItemTypeOfSysCode != ItemType.DealType)
                {
                    visibilityRatePanel = Visibility.Visible;
                    if (value is not null && value.DefaultUnitOfMeasureId is not null)
                    {
                        await LoadImagesAsync(true);
                    }
                }
            }

            // A zero profit rate takes the company default markup, while null stays null. A zero
            // average cost takes the cost price. A zero deal minimum price becomes the sale price.
            // A null or 0 tax type falls back to the POS setting. A factory manufacturer is its
            // own factory; any other manufacturer uses its linked factory.
            var parameters = new Dictionary<string, object>
            {
                ["InputModel"] = new AddItemPOSInputModel
                {
                    CompanySettings = compSetting,
                    ItemType = value?.ItemTypeOfSysCode,
                    ProfitRate = (value?.ProfitRate == 0 ? compSetting.DefaultMarkUp : value?.ProfitRate) ?? null,
                    OriginalPrice = Context.CurrentRate == null
                        ? value?.CostPrice
                        : Context.CurrentRate.ConvertFromUsd(value?.CostPrice),
                    AverageCost = value?.AverageCost == 0 ? value.CostPrice : value?.AverageCost,
                    Qty = parameterQty,
                    DealItemMinSalePriceCurrency = value?.ItemDealAssemblyInfo?.MinPrice == 0
                        ? new Currency { OriginalAmount = value?.SalePrice ?? 0 }
                        : Context.CurrentRate == null
                            ? value?.ItemDealAssemblyInfo?.MinPrice
                            : Context.CurrentRate.ConvertFromUsd(value?.ItemDealAssemblyInfo?.MinPrice),
                    ItemId = value?.Id,
                    CurrentItemSOPrice = value?.CurrentItemSOPrice,
                    CurrentItemSOUnitOfMeasureId = value?.CurrentItemSOUnitOfMeasureId,
                    CurrentItemSOUnitPriceUod = value?.CurrentItemSOUnitPriceUod,
                    CurrentCurrencyRateOriginalSO = value?.CurrentItemSOCurrencyRate,
                    UnitOfMeasureId = new List<long>() { value?.DefaultUnitOfMeasureId ?? 0 },
                    ItemFactoryId = value?.ManufacturerTypeOfSysCode == ManufacturerType.Factory
                        ? value?.ManufacturerId
                        : value?.Manufacturer?.LinkedFactoryId,
                    ItemManufacturerId = value?.ManufacturerId,
                    TaxTypeOfSysCode = (value?.ATaxTypeOfSysCode == null || value?.ATaxTypeOfSysCode == 0)
                        ? Compressor.Settings.Pos.TaxType
                        : value.ATaxTypeOfSysCode.Value,
                    AWHTaxTypeOfSysCode = value?.AWHTaxTypeOfSysCode == null || value?.AWHTaxTypeOfSysCode == 0
                        ? Compressor.Settings.Pos.WHTaxType
                        : value.AWHTaxTypeOfSysCode.Value,
                    ItemSalesPrice = salesItemsAdditionalInfo != null ? salesItemsAdditionalInfo.ItemSalePrice : 0,
                    ItemCordobaSalePrice = salesItemsAdditionalInfo != null
                        ? salesItemsAdditionalInfo.ItemCordobaSalePrice
                        : 0,
                    ItemPoundSalePrice = salesItemsAdditionalInfo != null
                        ? salesItemsAdditionalInfo.ItemPoundSalePrice
                        : 0,
                    Barcode = snItemBarCode,
                    NSNumber = value?.NSNumber,
                    Model = value,
                    VisibilityRatePanel = visibilityRatePanel
                }
            };

            // The list starts with the default unit, or 0 when there is none. Each history entry
            // then adds both its secondary and main unit, so an id can appear more than once.
            foreach (var uom in value?.UnitOfMeasures ?? new List<SaleOrderUomHistoryShortModel>())
            {
                parameters["InputModel"].As<AddItemPOSInputModel>().UnitOfMeasureId.Add(uom.SecondaryUnitOfMeasureId);
                parameters["InputModel"].As<AddItemPOSInputModel>().UnitOfMeasureId.Add(uom.MainUnitOfMeasureId);
            }


            var popup = new DialogControl<AddItemPOSDialogResult>(typeof(AddItemPOSDialog))
            {
                DataContext = parameters.GetDataContext(),
                DialogButtons = MessageWindowButton.OK
            };

            AddItemPOSDialogResult addItemDialogResult = await popup.ShowDialog();

            // A null result means the dialog was closed without confirming.
            if (addItemDialogResult is null)
            {
                if (skipRateAndQtyPopupPOS is false)
                {
                    if (Context.CurrentUoM != null &&
                        Context.CurrentUoM.Id != value?.DefaultUnitOfMeasureId)
                    {
                        await LoadImagesAsync(true);

                    }

                    await Context.SetCurrentUoM(Context.CurrentItem?.DefaultUnitOfMeasureId, default,
                        true);
                }

                return true;
            }
            else
            {
                if (skipRateAndQtyPopupPOS is false)
                {
                    ParentViewModel?.PosParentViewModel?.UnitOfMeasure.SetFilteredItemUoMs(this);
                }
            }

            // The chosen unit is set before the import values and markup are applied, so pricing
            // uses that unit.
            await Context.SetCurrentUoM(addItemDialogResult.CurrentUnitOfMeasureId, default, true);

            if (addItemDialogResult.Import)
            {
                IsExistsChildOrdersItemsForApply = false;
                ShipmentExpectedDate = addItemDialogResult.ShipmentExpectedDate;

                GetFuturePurchaseRate = addItemDialogResult.GetFuturePurchaseRate;
                FuturePurchaseRateFactoryCurrency = addItemDialogResult.FuturePurchaseRateFactoryCurrency;
                FuturePurchaseRateFactoryCurrencyId = addItemDialogResult.FuturePurchaseRateFactoryCurrencyId;
                FuturePurchaseRateSupplierCurrency = addItemDialogResult.FuturePurchaseRateSupplierCurrency;
                FuturePurchaseRateSupplierCurrencyId = addItemDialogResult.FuturePurchaseRateSupplierCurrencyId;
                FuturePurchaseRate = addItemDialogResult.FuturePurchaseRate;

                FuturePurchaseMarkup = addItemDialogResult.FuturePurchaseMarkup;

                // apply tax type from comp setting to purchase item
                if (!Compressor.Settings.Pos.TaxType.IsEmpty())
                    TaxRate = value.ApplicationType == ApplicationType.TaxExempted
                        ? new SelectionItem() { Value = 0, Name = Dictionary.Exempted }
                        : TaxRate;

                if (!Compressor.Settings.Pos.WHTaxType.IsEmpty())
                    WHTaxRate = value.ApplicationType == ApplicationType.TaxExempted
                        ? new SelectionItem() { Value = 0, Name = Dictionary.Exempted }
                        : WHTaxRate;

                // The dialog works in the current currency, while PriceUoD is kept in USD.
                PriceUoD = Context.CurrentRate is not null
                    ? Context.CurrentRate.ConvertToUsd(addItemDialogResult.OriginalPrice)
                    : addItemDialogResult.OriginalPrice;

                // A null NSNumber from the dialog keeps the current value.
                if (addItemDialogResult.NSNumber is not null)
                    NSNumber = addItemDialogResult.NSNumber;

                // SSCC is taken only for items that are not NS-numbered.
                if (!value.IsNSNumber)
                {
                    SSCC = addItemDialogResult.SSCC;
                }

                // Totals are recalculated with the new price before markup is applied.
                ParentViewModel?.RecalculateTotals();
                await ApplyMarkUpAndPriceUodAsync(true, false, false, true);
            }

            return false;
        }
    }
}
